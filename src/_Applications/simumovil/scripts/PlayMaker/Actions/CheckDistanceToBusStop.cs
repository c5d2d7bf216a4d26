/*
 * PlayMaker action that judges, on state entry, whether the user vehicle stopped close enough to
 * the selected bus stop. It casts one ray from a point on the stop's local right edge back across
 * the stop, only against the P_UserVehicle layer. It sends ContinueEvent when the vehicle is hit
 * within MaxDistanceToBusStop past the stop's half-width or is not hit at all, and IncorrectEvent
 * when it is hit farther away.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.Tooltip("Checks distance between user vehicle and busstop")]
    [ActionCategory("Passengers")]
    public class CheckDistanceToBusStop : FsmStateAction
    {
        public FsmEvent IncorrectEvent;
        public FsmEvent ContinueEvent;

        public FsmFloat MarginRayCast = 2f;
        public FsmFloat MaxDistanceToBusStop = 0.5f;

        IPassengersService passengersService;
        Bounds busStopBounds;
        Transform busStopTransform;

        LayerMask layerMask;
        RaycastHit hit;

        public override void Awake()
        {
            // Mask with only the P_UserVehicle layer bit set, so the raycast ignores every other
            // collider.
            layerMask = 1 << LayerMask.NameToLayer("P_UserVehicle");
            hit = new RaycastHit();
        }

        [Zenject.Inject]
        public void Construct([Zenject.InjectOptional]IPassengersService pService)
        {
            passengersService = pService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;

            // Bounds and collider transform are cached in fields so CheckDistanceToCurb can build
            // the ray from them.
            busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;
            busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;

            CheckDistanceToCurb();
        }

        private void CheckDistanceToCurb()
        {
            // Origin sits at local x equal to the half-width, raised one unit and moved two units
            // back, expressed in world space.
            Ray busStopFrontRay = new Ray(
                busStopTransform.TransformPoint(Vector3.right * busStopBounds.extents.x + Vector3.up + Vector3.back * 2), //Origin
                busStopTransform.TransformDirection(Vector3.right) ); //Direction
            // Flipping the direction makes the ray travel along the stop's local left, from that
            // edge across the stop.
            busStopFrontRay.direction = -busStopFrontRay.direction;

            // Ray length is half-width plus margin, e.g. extents.x 1.5 and MarginRayCast 2 give
            // 3.5 units.
            if (Physics.Raycast(busStopFrontRay, out hit,
                busStopBounds.extents.x + MarginRayCast.Value, layerMask))
            {
                // With extents.x 1.5, a hit at 1.8 gives 0.3, within the default 0.5, so Continue;
                // a hit at 2.2 gives 0.7, so Incorrect.
                if(hit.distance - busStopBounds.extents.x <= MaxDistanceToBusStop.Value)
                {
                    if (ContinueEvent != null)
                        Fsm.Event(ContinueEvent);
                }
                else if (IncorrectEvent != null)
                    Fsm.Event(IncorrectEvent);
            }
            else if (ContinueEvent != null)
                Fsm.Event(ContinueEvent);
        }
    }
}
