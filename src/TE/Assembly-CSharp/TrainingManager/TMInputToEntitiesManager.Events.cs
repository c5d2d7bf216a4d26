using System;
using UnityEngine;

namespace TrainingManager
{
    // The other half of TMInputToEntitiesManager: the click on the scene it raises (ground point hit, object hit,
    // input key), which the Training-Manager editor scene service handles.
    public partial class TMInputToEntitiesManager
    {
        public event Action<Vector3, GameObject, int> OnClick;
    }
}
