using UnityEngine;

// The project's traffic car AI (iTS): the iTS driving plus the car's front wheel transforms and a notice when the
// car stops at the end of a lane with no way on (a train leaving the level crossing).
public class SMKTrafficAI : TSTrafficAI
{
    public delegate void DeadEndLaneReachedHandler(object sender);

    public Transform[] frontWheels = new Transform[2];

    public event DeadEndLaneReachedHandler DeadEndLaneReached;

    private TSNavigation navigator;
    private bool deadEndNotified;

    public override void Initialize()
    {
        base.Initialize();
        navigator = GetComponent<TSNavigation>();
        deadEndNotified = false;
    }

    private void LateUpdate()
    {
        if (!aiEnabled || deadEndNotified || navigator == null || navigator.waypoints == null)
            return;

        bool lastWaypoint = navigator.currentWaypoint >= navigator.waypoints.Length - 1;
        bool noWayOn = !navigator.travelingOnConector
            && (navigator.lanes == null
            || navigator.currentLane < 0
            || navigator.currentLane >= navigator.lanes.Length
            || navigator.lanes[navigator.currentLane].connectors.Length == 0);

        if (lastWaypoint && noWayOn && CarSpeed <= 0f && !paused && !fullStop)
        {
            deadEndNotified = true;
            DeadEndLaneReached?.Invoke(this);
        }
    }
}
