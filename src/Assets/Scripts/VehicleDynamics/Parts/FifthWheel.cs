// The fifth wheel of a tractor unit: couples the trailer through its joint; the coupling state is what the HUD and bus read.
using UnityEngine;

namespace VehicleDynamics
{
    public class FifthWheel : MonoBehaviour, IFifthWheel
    {
        [SerializeField] private Joint coupling;
        [SerializeField] private bool isCoupled = true;

        public bool IsCoupled => isCoupled;

        public void SetState(bool coupled)
        {
            isCoupled = coupled;
            if (coupling != null) coupling.gameObject.SetActive(coupled);
        }
    }
}
