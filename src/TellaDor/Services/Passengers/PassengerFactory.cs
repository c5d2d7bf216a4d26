/*
 * Builds and recycles a pool of passenger bodies, hair and clothing pieces, and wheelchairs. Setup
 * creates three container objects and spawns three wheelchairs, then loads the passenger assets
 * and spawns fifty bodies, all through creation callbacks. Each body reports two pieces, spawned
 * or skipped, so OnPoolCreated fires once the hundredth piece is counted. CreateCompositions then
 * attaches a gender-matched hair and clothing piece to each body. Create and
 * CreateDynamicPassenger take the first pooled body out of its container and wrap it in a logic
 * prefab, and ReleasePassenger parks the body and its wheelchair far away and hands them back to
 * the containers.
 */
using System;
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;
using Mode = TellaDor.SimulatorModes.Mode;

namespace TellaDor.Services.Passengers
{
	public partial class PassengerFactory
	{
		private IGameObjectCreationService _gameObjectCreationService;
		private IBundleService _bundleService;
		private IPassengerFactoryService _passengerFactoryService;
		private GameObject commonLogicPrefab;
		private GameObject handicappedLogicPrefab;

		List<PieceDescriptor> _hairs;
		List<PieceDescriptor> _clothes;
		List<PassengerDescriptor> _passengers;
		GameObject _passengersContainer;
		GameObject _piecesContainer;
		GameObject _wheelchairContainer;
		List<GameObject> _bodies;
		/// <summary>
		/// Counts pieces spawned or skipped; OnPoolCreated fires when it equals twice poolSize.
		/// </summary>
		int index;
		/// <summary>
		/// Number of bodies spawned after the assets load; each adds two counts to index.
		/// </summary>
		int poolSize;
		int wheelchairPoolSize;

		public event Action OnPoolCreated;

		public PassengerFactory(
			IGameObjectCreationService gameObjectCreationService, 
			IBundleService bundleService,
			IPassengerFactoryService passengerFactoryService,
			GameObject common,
			GameObject handicapped)
		{
			index = 0;
			poolSize = 50;
			wheelchairPoolSize = 3;
			_gameObjectCreationService = gameObjectCreationService;
			_bundleService = bundleService;
			_passengerFactoryService = passengerFactoryService;
			commonLogicPrefab = common;
			handicappedLogicPrefab = handicapped;
			_hairs = new List<PieceDescriptor>();
			_clothes = new List<PieceDescriptor>();
			_bodies = new List<GameObject>();
			_passengers = new List<PassengerDescriptor>();
			// Far-off parking position for released bodies and wheelchairs.
			unusedPosition = new Vector3(50000.0f, 50000.0f, 50000.0f);

		}

		public void Setup()
		{
			_passengersContainer = new GameObject("PassengersContainer");
			_piecesContainer = new GameObject("PiecesContainer");
			_wheelchairContainer = new GameObject("WheelchairContainer");
			CreateWheelchairPool();
			CreatePassengersPool();
		}


		/// <summary>
		/// Pieces enter the lists only in their spawn callbacks, so full compositions need every
		/// spawn to be done, which OnPoolCreated signals.
		/// </summary>
		public void CreateCompositions()
		{
			for (int i = 0; i < _passengersContainer.transform.childCount; i++)
			{
				CreateComposition(_passengersContainer.transform.GetChild(i).GetComponent<PassengerDescriptor>());
			}
		}


		public void CreatePassengersPool()
		{
			// The container is hidden so pooled bodies stay inactive in the hierarchy until Create
			// detaches them.
			_passengersContainer.SetActive(false);
			_bundleService.LoadAssets(_passengerFactoryService.GetPassengers().ToArray(), OnAssetLoaded);

		}

		void OnAssetLoaded(UnityEngine.Object[] obj)
		{
			var pool = new List<GameObject>();

			foreach (var o in obj)
				pool.Add((GameObject) o);

			// Random.Range with ints excludes the upper bound, so any loaded prefab index from 0
			// to Count-1 can be picked, and the fifty bodies may repeat prefabs.
			for (var i = 0; i < poolSize; i++)
			{
				_gameObjectCreationService.NetCreate(pool[UnityEngine.Random.Range(0,pool.Count)], onPassengerSpawn);
			}
		}

		public void CreateWheelchairPool()
		{
			_wheelchairContainer.SetActive(false);
			for (var i = 0; i < wheelchairPoolSize; i++)
				_gameObjectCreationService.NetCreate(_passengerFactoryService.GetWheelchair(), onWheelchairSpawn);
		}

		void onPassengerSpawn(GameObject passenger)
		{
			passenger.transform.SetParent(_passengersContainer.transform);
			var passengerDescriptor = passenger.GetComponent<PassengerDescriptor>();
			_passengers.Add(passengerDescriptor);
			_bodies.Add(passenger);

			// A body with no hair or shirt options still counts that slot, so index reaches
			// poolSize*2 = 100 with fifty bodies whatever their options.
			if (passengerDescriptor._hairs.Length != 0)
			{
				_gameObjectCreationService.NetCreate(passengerDescriptor._hairs[UnityEngine.Random.Range(0, passengerDescriptor._hairs.Length)].gameObject, onPieceSpawn);
			}
			else
			{
				CountPiece();
			}
			if (passengerDescriptor._shirts.Length != 0)
			{
				_gameObjectCreationService.NetCreate(passengerDescriptor._shirts[UnityEngine.Random.Range(0, passengerDescriptor._shirts.Length)].gameObject, onPieceSpawn);
			}
			else
			{
				CountPiece();
			}

			CreatorTemplates.Instantiate(passenger, Mode.Simulation);
		}

		public IPassenger CreateDynamicPassenger(PassengerType type)
		{
			var descriptor = Create(type);

			// Any type other than Common gets the handicapped logic prefab.
			var prefab = type == PassengerType.Common ? commonLogicPrefab : handicappedLogicPrefab;
			var newGo = _gameObjectCreationService.Create(prefab);
			var script = newGo.GetComponent<Passenger>();
			script.Setup(descriptor.Animation, descriptor._passengerType);
			// The descriptor becomes a child of the logic object, which is where ReleasePassenger
			// and Destroy look it up with GetComponentInChildren.
			TransformUtils.AddChildAndResetItsLocalPositionAndRotation(script.transform, descriptor.transform);
			return script;
		}

		public void ReleasePassenger(IPassenger p)
		{
			var passenger = p as Passenger;
			
			var element = passenger.GetComponentInChildren<PassengerDescriptor>();
			if (element.WheelChair != null)
			{
				var wheelchair = element.WheelChair.transform;
				wheelchair.position = unusedPosition;
				TransformUtils.AddChild(_wheelchairContainer.transform, wheelchair);
				// Clearing the reference makes Create attach a wheelchair again if the body is
				// reused as handicapped.
				element.WheelChair = null;
			}
			element.transform.position = unusedPosition;
			TransformUtils.AddChild(_passengersContainer.transform, element.transform);
			// Only the logic wrapper is destroyed; the body and wheelchair stay pooled for later
			// Create calls.
			UnityEngine.Object.Destroy(passenger.gameObject);
		}

		void CreateComposition(PassengerDescriptor passengerDescriptor)
		{
			// Removing from the list and breaking at once stops the foreach from advancing over a
			// changed list; each body gets at most one hair and one clothing piece of its gender,
			// and bodies with no match get none.
			foreach (PieceDescriptor wig in _hairs)
			{
				if (wig._genderType == passengerDescriptor._genderType)
				{
					wig.transform.SetParent(passengerDescriptor.gameObject.transform);
					_hairs.Remove(wig);
					break;
				}
			}
			foreach (PieceDescriptor clothe in _clothes)
			{
				if (clothe._genderType == passengerDescriptor._genderType)
				{
					clothe.transform.SetParent(passengerDescriptor.gameObject.transform);
					_clothes.Remove(clothe);
					break;
				}
			}
		}

		public PassengerDescriptor Create(PassengerType type)
		{
			// Always takes the first pooled body; detaching it moves the next body to index 0 for
			// the following call.
			var passenger = _passengersContainer.transform.GetChild(0).GetComponent<PassengerDescriptor>();
			passenger.transform.SetParent(null);
			passenger.Init(type);

			var controller = passenger.gameObject.GetComponent<PassengerAnimationController>();
			controller.Setup(passenger, passenger._passengerType);

			// A reused body that already carries a wheelchair keeps it; otherwise one is taken
			// from the three-wheelchair pool.
			if (type == PassengerType.Handicapped && passenger.WheelChair == null)
			{
				var child = _wheelchairContainer.transform.GetChild(0);
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(passenger.transform, child);
				passenger.WheelChair = child.gameObject;
			}
			return passenger;
		}

		void onPieceSpawn(GameObject piece)
		{
			var spawnedPiece = piece.GetComponent<PieceDescriptor>();

			piece.transform.SetParent(_piecesContainer.transform);
			// Every piece that is not hair, shirts included, goes to the clothing list.
			if (spawnedPiece._pieceType == PieceType.Hair)
			{
				_hairs.Add(spawnedPiece);
			}
			else
			{
				_clothes.Add(spawnedPiece);
			}

			CreatorTemplates.Instantiate(piece, Mode.Simulation);
			
			CountPiece();
		}

		private void CountPiece()
		{
			index++;
			if (index == poolSize*2)
				if (OnPoolCreated != null) OnPoolCreated.Invoke();
		}

		void onWheelchairSpawn(GameObject wheelchairSpawned)
		{
			wheelchairSpawned.transform.SetParent(_wheelchairContainer.transform);
		}

		public void Destroy(IPassenger passenger)
		{
			var p = passenger as Passenger;
			if (p != null)
			{
				var d = p.GetComponentInChildren<PassengerDescriptor>();
				// Values that are not a Passenger, and passengers without a descriptor, are
				// ignored.
				if (d != null) Destroy(d);
			}
		}
		public void Destroy(PassengerDescriptor passenger)
		{
			// Pieces are destroyed through the creation service before the body that parents them.
			PieceDescriptor[] pieces = passenger.GetComponentsInChildren<PieceDescriptor>();
			foreach (PieceDescriptor piece in pieces)
			{
				_gameObjectCreationService.Destroy(piece.gameObject);
			}
			_gameObjectCreationService.Destroy(passenger.gameObject);

			passenger = null;
		}

		public List<PassengerDescriptor> GetAllPassengers()
		{
			// Returns the live list, so callers see bodies added by later spawns.
			return _passengers;
		}
	}
}
