using UnityEngine;

// The project's deformable snow patch: the component on each snow object the snow culling system spawns from bundles
// and destroys, announced to the culling manager as it comes and goes.
namespace FENVENIA.DeformableSurfaceCulling
{
    public class DeformableSurface : MonoBehaviour
    {
    }
}
