// Stand-in for EdyCommonTools: BindLocalRotation, which gives its targets this object's local rotation every frame.
using UnityEngine;

namespace EdyCommonTools
{
    public class BindLocalRotation : MonoBehaviour
    {
        public Transform[] targets = new Transform[0];

        void LateUpdate()
        {
            foreach (Transform t in targets)
                if (t != null) t.localRotation = transform.localRotation;
        }
    }
}
