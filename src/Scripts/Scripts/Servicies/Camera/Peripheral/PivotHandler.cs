/*
 * Registers pivots, which come either from runtime object creation or from callers, and groups
 * them by pivot type, keeping local and remote pivots apart. For each source and type it keeps one
 * cursor for the PI monitor and one for the PO monitor, so NextPivot can move through that type's
 * pivots round-robin, separately for each monitor. AddPivot sets up the lists and cursors, and
 * NextPivot delegates each monitor's step to RetrievePivot. Dispose clears everything and stops
 * listening for new objects.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.AWSCamera;
using TellaDor.Log;
using System;

namespace TellaDor.Services
{
    public class PivotHandler : IDisposable
    {
        // Dictionaries of local pivots by type
        Dictionary<PIVOT_TYPE, LinkedList<Pivot>> localPivotsByType;
        // Dictionaries of remote pivots by type
        Dictionary<PIVOT_TYPE, LinkedList<Pivot>> remotePivotsByType;

        // This dictionaries contain the current pivot node that used by each monitor, to change 
        //Dictioanry of current local node PIMonitor
        Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentLocalPivotsInPIMonitorByType;
		//Dictionary of current local node POMonitor
        Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentLocalPivotsInPOMonitorByType;
		//Dictionary of current remote node PIMonitor
        Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentRemotePivotsInPIMonitorByType;
		//Dictionary of current remote node POMonitor
        Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentRemotePivotsInPOMonitorByType;

		/// <summary>
		/// Type most recently advanced on each monitor, written through RetrievePivot's ref
		/// parameter.
		/// </summary>
		PIVOT_TYPE currentTypeInPIMonitor;
		PIVOT_TYPE currentTypeInPOMonitor;

        /// <summary>
        /// Every registered pivot, local or remote; it is the duplicate guard for AddPivot.
        /// </summary>
        List<Pivot> allPivots;

        private IGameObjectCreationService _gameObjectCreationService;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private const string logTag = "PivotHandler";

        public PivotHandler(IGameObjectCreationService gameObjectCreationService)
        {
            _gameObjectCreationService = gameObjectCreationService;
            localPivotsByType = new Dictionary<PIVOT_TYPE, LinkedList<Pivot>>();
            remotePivotsByType = new Dictionary<PIVOT_TYPE, LinkedList<Pivot>>();
            currentLocalPivotsInPIMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
            currentLocalPivotsInPOMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
            currentRemotePivotsInPIMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
            currentRemotePivotsInPOMonitorByType = new Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>>();
            allPivots = new List<Pivot>();

            _gameObjectCreationService.OnGameObjectCreation += HandleOnGoGameObjectCreation;
        }

        /// <summary>
        /// A created object is registered as local only if its child Pivot has an active DRIVING
        /// entry; once accepted, it is filed under all its active types, not just DRIVING.
        /// </summary>
        void HandleOnGoGameObjectCreation (UnityEngine.GameObject obj)
        {
            Pivot pivot = obj.GetComponentInChildren<Pivot> ();
            if (pivot != null) {
                PivotTypeIsUsed pType = pivot.GetPivotTypeInfo(PIVOT_TYPE.DRIVING);
                if (pType != null && pType.IsActive) {
                    AddPivot(pivot, false);
                }
            }
	   }	
       
        /// <summary>
        /// Returns a fresh array, so callers changing it do not change the registry.
        /// </summary>
        public Pivot[] Pivots {
            get 
			{
                Pivot[] pivots = null;
                if (allPivots != null)
                    pivots = allPivots.ToArray ();
                return pivots;
            }
        }

        public void AddPivot(Pivot pivot, bool isRemote)
        {
            // A pivot is registered once in total, so adding it as remote after it was added as
            // local does nothing.
            if (allPivots.Contains(pivot))
                return;

            logger.Log (logTag, string.Format ("{0} Remote {1}", pivot, isRemote));
            allPivots.Add(pivot);
            Dictionary<PIVOT_TYPE, LinkedList<Pivot>> managePivotByType = (isRemote) ? remotePivotsByType : localPivotsByType;
            Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> managePivotsCurrentTypeInPIMonitor = 
				(isRemote) ? currentRemotePivotsInPIMonitorByType : currentLocalPivotsInPIMonitorByType;
            Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> managePivotsCurrentTypeInPOMonitor = 
				(isRemote) ? currentRemotePivotsInPOMonitorByType : currentLocalPivotsInPOMonitorByType;
            for (int i = 0; i < pivot.Pivots.Count; i++)
            {
                PivotTypeIsUsed pType = pivot.Pivots[i];
                if (pType.IsActive)
                {
                    if (!managePivotByType.ContainsKey(pType.pivotType))
                    {
                        LinkedList<Pivot> newList = new LinkedList<Pivot>();
                        newList.AddLast(pivot);
                        managePivotByType.Add(pType.pivotType, newList);
                        // A new type starts with both cursors null, which RetrievePivot treats as
                        // before the head, so the first NextPivot for the type yields the list
                        // head.
                        managePivotsCurrentTypeInPIMonitor.Add(pType.pivotType, null);
                        managePivotsCurrentTypeInPOMonitor.Add(pType.pivotType, null);
                    }
                    else
                    {
                        managePivotByType[pType.pivotType].AddLast(pivot);
                    }
                }
            }
        }

        public LinkedList<Pivot> GetPivotsByType(PIVOT_SOURCE source, PIVOT_TYPE type)
        {
            LinkedList<Pivot> list;

            Dictionary<PIVOT_TYPE, LinkedList<Pivot>> manageDictionary = (source == PIVOT_SOURCE.LOCAL) ? localPivotsByType : remotePivotsByType;
            // Null, not an empty list, when no active pivot of that type was added.
            return (manageDictionary.TryGetValue(type, out list)) ? list : null;
        }

        public Pivot FirstPivot(PIVOT_SOURCE source, PIVOT_TYPE type)
        {
            Pivot pivot;
            LinkedList<Pivot> pivots = GetPivotsByType(source, type);
            // A list is created already holding its first pivot, so an existing list is never
            // empty and First is non-null.
            if (pivots != null)
                pivot = pivots.First.Value;
            else
                pivot = null;
            return pivot;
        }
       
		public void NextPivot(PIVOT_SOURCE source, PIVOT_TYPE type, APPLY_ON_CAMERA applyOn, out List<Pivot> pivots)
        {
            // Two slots, filled at the integer value of the APPLY_ON_CAMERA member; a slot not
            // asked for, or whose type has no pivots, stays null.
            pivots = new List<Pivot>(new Pivot[2]);

			bool pi = applyOn == APPLY_ON_CAMERA.PI_CAMERA || applyOn == APPLY_ON_CAMERA.BOTH;
			bool po = applyOn == APPLY_ON_CAMERA.PO_CAMERA || applyOn == APPLY_ON_CAMERA.BOTH;

			LinkedList<Pivot> existingPivots = GetPivotsByType (source, type);

			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentInMonitorsByType = source == PIVOT_SOURCE.REMOTE ? 
				currentRemotePivotsInPIMonitorByType : currentLocalPivotsInPIMonitorByType;
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> currentInPOMonitorsByType = source == PIVOT_SOURCE.REMOTE ? 
				currentRemotePivotsInPOMonitorByType : currentLocalPivotsInPOMonitorByType;

			if (pi) {				
				RetrievePivot(APPLY_ON_CAMERA.PI_CAMERA, type, pivots, currentInMonitorsByType, existingPivots, ref currentTypeInPIMonitor);
			}

			// For BOTH only the PI cursor advances and its pivot is copied into slot 1; the PO
			// cursor stays where it was.
			if (pi & po) 
				pivots[1] = pivots[0];
			else if (po) {
				RetrievePivot(APPLY_ON_CAMERA.PO_CAMERA, type, pivots, currentInPOMonitorsByType, existingPivots, ref currentTypeInPOMonitor);
			}
		}

		private void RetrievePivot(APPLY_ON_CAMERA applyOn, PIVOT_TYPE type, List<Pivot> pivots, 
			Dictionary<PIVOT_TYPE, LinkedListNode<Pivot>> pivotsInMonitor, LinkedList<Pivot> currentList, ref PIVOT_TYPE currentType) {

			LinkedListNode<Pivot> currentInPIMonitor;

			// retrieve current pivot of a specific monitor
			if (!pivotsInMonitor.TryGetValue(type, out currentInPIMonitor)) {
				if (currentList != null)
					currentInPIMonitor = currentList.First;
			}
			// calculate and assign next pivot to current monitor 
			if (currentList == null)
				return;
			LinkedListNode<Pivot> nextPivotNode;
			// With pivots A, B, C, a null cursor gives A, then B, then C; C has no Next, so the
			// following call wraps to A.
			if (currentInPIMonitor == null || currentInPIMonitor.Next == null)
				// restart the cycle
				nextPivotNode = currentList.First;
			else
				// go on next
				nextPivotNode = currentInPIMonitor.Next;
			pivotsInMonitor[type] = nextPivotNode;
			// assign the next one to output                
			pivots[(int)applyOn] = nextPivotNode.Value;

			currentType = type;
		}

        /// <summary>
        /// Clears every registry and unsubscribes, so objects created afterwards are no longer
        /// registered.
        /// </summary>
        public void Dispose ()
        {
            localPivotsByType.Clear ();
            remotePivotsByType.Clear ();
            currentLocalPivotsInPIMonitorByType.Clear ();
            currentLocalPivotsInPOMonitorByType.Clear ();
            currentRemotePivotsInPIMonitorByType.Clear ();
            currentRemotePivotsInPOMonitorByType.Clear ();
            allPivots.Clear ();
            _gameObjectCreationService.OnGameObjectCreation -= HandleOnGoGameObjectCreation;
        }

        /// <summary>
        /// Positions count from 0 in insertion order; ElementAt throws ArgumentOutOfRangeException
        /// past the end and ArgumentNullException when the type has no list.
        /// </summary>
        public Pivot GetPivotInPosition(int posCamera, PIVOT_SOURCE pivotSource, TellaDor.Services.AWSCamera.PIVOT_TYPE pivotType){
            return GetPivotsByType(pivotSource, pivotType).ElementAt(posCamera);
        }
    }
}
