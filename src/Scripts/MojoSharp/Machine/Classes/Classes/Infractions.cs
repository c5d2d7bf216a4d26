/*
 * Lets scripts watch for specific traffic infractions between calls. Script-facing names map
 * through a static table to InfractionId values, and a static checkingInfraction dictionary holds
 * one flag per watched id; both are shared by every Infractions instance. StartChecking inserts or
 * resets an id's flag to false, the infraction service's event sets it to true through
 * OnInfraction, and HasBeenCommitted pushes the current flag onto the stack.
 */
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using Zenject;

namespace MojoSharp.Machine
{
    public class Infractions : Class
    {
        private enum InfractionNames
        {
            Belt, WrongDirection, SpeedLimit, OffRoad, RedLight,
            Stop, EmergencyVehicle, Priority, PriorityAtPedestrian,
            RunOver, Collision, RunOverAnimal
        }

        private IInfractionService infractionService;
        /// <summary>
        /// Filled once in the static constructor with one entry per InfractionNames member, so
        /// every parsed name has a mapping.
        /// </summary>
        private static Dictionary<InfractionNames, InfractionId> toInfractionId;
        /// <summary>
        /// Only ids present here are tracked; an id enters the dictionary the first time
        /// StartChecking or StopChecking runs for it and is never removed.
        /// </summary>
        private static Dictionary<InfractionId, bool> checkingInfraction;

        public Infractions(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        /// <summary>
        /// Unsubscribes the handler registered in Initialize; the null check covers an instance
        /// whose injection never ran.
        /// </summary>
        ~Infractions()
        {
            infractionService?.UnSubscribeAnyInfraction(OnInfraction);
        }

        [Inject]
        private void Initialize(IInfractionService infractionService)
        {
            this.infractionService = infractionService;
            infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        private void OnInfraction(InfractionEventData infractionData)
        {
            // Infractions for ids nobody started checking are ignored, so an event cannot add
            // keys; a watched id stays true until StartChecking resets it.
            if (checkingInfraction.ContainsKey(infractionData.Id)) checkingInfraction[infractionData.Id] = true;
        }

        static Infractions()
        {
            toInfractionId = new Dictionary<InfractionNames, InfractionId>();
            checkingInfraction = new Dictionary<InfractionId, bool>();
            InitDictionary();
        }

        private static void InitDictionary()
        {
            toInfractionId.Add(InfractionNames.Belt, InfractionId.SecurityBelt);
            toInfractionId.Add(InfractionNames.WrongDirection, InfractionId.DrivingInOppositeDirection);
            toInfractionId.Add(InfractionNames.SpeedLimit, InfractionId.SpeedLimit);
            toInfractionId.Add(InfractionNames.OffRoad, InfractionId.Offroad);
            toInfractionId.Add(InfractionNames.RedLight, InfractionId.ToRunARedLight);
            toInfractionId.Add(InfractionNames.Stop, InfractionId.ToRunAStop);
            toInfractionId.Add(InfractionNames.EmergencyVehicle, InfractionId.ObstructionToEmergencyVehicles);
            toInfractionId.Add(InfractionNames.Priority, InfractionId.PriorityNoRespected);
            toInfractionId.Add(InfractionNames.PriorityAtPedestrian, InfractionId.PriorityNoRespectedInPedestrianCrossing);
            toInfractionId.Add(InfractionNames.RunOver, InfractionId.PedestrianCollision);
            toInfractionId.Add(InfractionNames.RunOverAnimal, InfractionId.AnimalCollision);
            toInfractionId.Add(InfractionNames.Collision, InfractionId.Collision);
        }

        [ClassMethod("void", "string infractionId", "Starts checking an infraction. Possible Values: Belt, WrongDirection, SpeedLimit, OffRoad, RedLight, Stop, EmergencyVehicle, Priority, PriorityAtPedestrian, RunOver, Collision, RunOverAnimal")]
        public void StartChecking()
        {
            InfractionNames infractionName = EnumUtils.ParseValue<InfractionNames>(Stack.PopString());
            // Assigning through the indexer both adds an unseen id and clears a previously set
            // flag, so calling it again restarts the watch.
            checkingInfraction[toInfractionId[infractionName]] = false;
        }

        [ClassMethod("void", "string infractionId",
        "Stops checking an infraction. Possible Values: Belt, WrongDirection, SpeedLimit, OffRoad, RedLight, Stop, EmergencyVehicle, Priority, PriorityAtPedestrian, RunOver, Collision, RunOverAnimal")]
        public void StopChecking()
        {
            InfractionNames infractionName = EnumUtils.ParseValue<InfractionNames>(Stack.PopString());
            checkingInfraction[toInfractionId[infractionName]] = false;
        }

        [ClassMethod("bool", "string infractionId",
        "Checks if an infractions has been committed since it began to check. Possible Values: Belt, WrongDirection, SpeedLimit, OffRoad, RedLight, Stop, EmergencyVehicle, Priority, PriorityAtPedestrian, RunOver, Collision, RunOverAnimal")]
        public void HasBeenCommitted()
        {
            InfractionNames infractionName = EnumUtils.ParseValue<InfractionNames>(Stack.PopString());
            // Indexes directly, so asking about a name before StartChecking or StopChecking has
            // run for it throws KeyNotFoundException.
            Stack.Push(checkingInfraction[toInfractionId[infractionName]]);
        }
    }
}
