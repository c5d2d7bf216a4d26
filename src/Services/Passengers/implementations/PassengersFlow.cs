/*
 * Moves passengers between the bus and the currently selected stop, while a PlayMaker state
 * machine decides when each step runs. The state machine is disabled in Awake and enabled only by
 * Init. Init also subscribes handlers that clear a type's requests once its boarding or unboarding
 * completes, and Finish removes them. The four transfer events are passed through to the bus and
 * stop managers. Board and Unboard read the counts ready on each side and hand the move to
 * TransferTo.
 */
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
	public class PassengersFlow : MonoBehaviour, IPassengersFlow, Managers.IPassengersServiceManager
	{
		[SerializeField] private PlayMakerFSM fsm;
		private IBusPassengers busPassengers;
		private IBusStopPassengersManager busStopPassengersManager;
		public event Action OnStartFlow;
		public event Action OnFinishFlow;
		/// <summary>
		/// Add and remove go straight to the injected stop manager, and no handler list is kept
		/// here. Subscribing before Inject would therefore throw on the null field.
		/// </summary>
		public event Action<PassengerType> OnBoardingStart
        {
			add { busStopPassengersManager.OnBoardingStart += value; }
			remove { busStopPassengersManager.OnBoardingStart -= value; }
		}
		public event Action<PassengerType> OnBoardingCompleted
        {
			add { busStopPassengersManager.OnBoardingCompleted += value; }
			remove { busStopPassengersManager.OnBoardingCompleted -= value; }
		}
		public event Action<PassengerType> OnUnboardingStart
		{
			add { busPassengers.OnUnboardingStart += value; }
			remove { busPassengers.OnUnboardingStart -= value; }
		}
		public event Action<PassengerType> OnUnboardingCompleted
		{
			add { busPassengers.OnUnboardingCompleted += value; }
			remove { busPassengers.OnUnboardingCompleted -= value; }
		}

		[Inject]
		void Inject(IBusPassengers busPassengers, IBusStopPassengersManager busStopPassengersManager)
		{
			this.busPassengers = busPassengers;
			this.busStopPassengersManager = busStopPassengersManager;
		}

		private void Awake()
		{
			// Keeps the state machine idle until Init is called.
			fsm.enabled = false;
		}

		public void Init()
		{
			fsm.enabled = true;
			OnBoardingCompleted += HandleBoardingCompleted;
			OnUnboardingCompleted += HandleUnboardingCompleted;
		}

		public void PrepareToFlow() 
		{
			busStopPassengersManager.DisableCollisions();
			busStopPassengersManager.StopHalt();
		}

		public void UnboardCommon()
		{
			Unboard(PassengerType.Common);
		}

		public void UnboardHandicapped()
        {
			Unboard(PassengerType.Handicapped);
		}

		public void Unboard(PassengerType passengerType)
		{
			// Every passenger of this type counted as ready leaves together toward the selected
			// stop.
			int count = busPassengers.CountToBeTransferred(passengerType);
			busPassengers.TransferTo(busStopPassengersManager.SelectedStop, passengerType, count);
		}

		public void Unboard()
		{
			int commonCount = busPassengers.CountToBeTransferred(PassengerType.Common);
			int handicappedCount = busPassengers.CountToBeTransferred(PassengerType.Handicapped);
			busPassengers.TransferTo(busStopPassengersManager.SelectedStop, commonCount, handicappedCount);
		}

		public void Board()
		{
			IBusStopPassengers busStopPassengers = busStopPassengersManager.SelectedStop;
			int commonCount = busStopPassengers.CountToBeTransferred(PassengerType.Common);
			int handicappedCount = busStopPassengers.CountToBeTransferred(PassengerType.Handicapped);
			busStopPassengers.TransferTo(busPassengers, commonCount, handicappedCount);
		}

		public void BoardCommon()
		{
			Board(PassengerType.Common);
		}

		public void BoardHandicapped()
		{
			Board(PassengerType.Handicapped);
		}

		public void Board(PassengerType passengerType)
		{
			IBusStopPassengers busStopPassengers = busStopPassengersManager.SelectedStop;
			int willBoardCount = busStopPassengers.CountToBeTransferred(passengerType);
			// Boarding may need room. With 5 waiting at the stop and 3 free places on the bus, 2
			// places are released before the transfer. With 5 or more free places, nothing is
			// released.
			int willUnboardPlacesCount = CalculatePlaceOnBoardToRelease(passengerType, busPassengers, willBoardCount);
			busPassengers.Release(passengerType, willUnboardPlacesCount);
			busStopPassengers.TransferTo(busPassengers, passengerType, willBoardCount);
		}

		/// <summary>
		/// Returns the shortfall of free places for this type. It is wouldLikeToBoard minus the
		/// free places, clamped at zero by Mathf.Max, so it is never negative.
		/// </summary>
		private int CalculatePlaceOnBoardToRelease(PassengerType passengerType, IBusPassengers bus, int wouldLikeToBoard) {
			int totalFreePlaces = bus.CountFreePlaces(passengerType);
			int placesNeeded = Mathf.Max(wouldLikeToBoard - totalFreePlaces, 0);

			if (placesNeeded > 0)
				return placesNeeded;

			return 0;
		}

		/// <summary>
		/// This overload checks the selected stop's AllTransfered, while the typed overload asks
		/// the bus.
		/// </summary>
		public bool UnboardCompleted()
		{
			IBusStopPassengers busStopPassengers = busStopPassengersManager.SelectedStop;
			return busStopPassengers.AllTransfered;
		}

		public bool UnboardCommonCompleted()
		{
			return UnboardCompleted(PassengerType.Common);
		}

		public bool UnboardHandicappedCompleted()
		{
			return UnboardCompleted(PassengerType.Handicapped);
		}

		public bool UnboardCompleted(PassengerType passengerType) {
			return busPassengers.AllTransferedBy(passengerType);
		}

		/// <summary>
		/// Event names must match transitions defined on the state machine.
		/// </summary>
		public void ForceFlow() {
			fsm.SendEvent("FORCE FLOW");
		}

		public void ForceStart() {
			fsm.SendEvent("FORCE START");
		}

		/// <summary>
		/// Both sides finish any pending transfer first. Then the requests for both passenger types
		/// are cleared on the bus and on the stop manager.
		/// </summary>
		public void ForceCompleteTransfer()
		{
			busPassengers.ForceCompleteTransfer();
			busStopPassengersManager.ForceCompleteTransfer();
			busPassengers.ClearRequest(PassengerType.Common);
			busPassengers.ClearRequest(PassengerType.Handicapped);
			busStopPassengersManager.ClearRequest(PassengerType.Common);
			busStopPassengersManager.ClearRequest(PassengerType.Handicapped);
		}

		/// <summary>
		/// True if a stop request is registered on the bus or the stop manager holds any request.
		/// </summary>
		public bool AnyStopRequest() {
			return busPassengers.AnyStopRequest() || busStopPassengersManager.AnyRequest();
		}

		public void NotifyStartFlow() {
			if (OnStartFlow != null)
				OnStartFlow();
		}

		public void NotifyFinishFlow() {
			if (OnFinishFlow != null)
				OnFinishFlow();
		}

		/// <summary>
		/// After a type has boarded, its request on the stop manager is dropped. Unboarding drops
		/// the matching request on the bus instead.
		/// </summary>
		void HandleBoardingCompleted(PassengerType passengerType)
		{
			busStopPassengersManager.ClearRequest(passengerType);
		}
		void HandleUnboardingCompleted(PassengerType passengerType)
		{
			busPassengers.ClearRequest(passengerType);
		}

        public void Finish()
        {
			OnBoardingCompleted -= HandleBoardingCompleted;
			OnUnboardingCompleted -= HandleUnboardingCompleted;
		}
    }
}
