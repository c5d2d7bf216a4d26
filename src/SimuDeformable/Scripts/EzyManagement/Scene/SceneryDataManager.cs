using System;
using UnityEngine;

// The project's scenery data lookup: once a scenery scene has loaded, finds its SceneryData component, which the
// global scenery service then hands out as the current scenery.
namespace TellaDor.Services
{
    [Serializable]
    public class SceneryDataManager
    {
        public SceneryData Current { get; private set; }

        public void FindSceneryData()
        {
            SceneryData found = UnityEngine.Object.FindObjectOfType<SceneryData>();
            if (found != null)
                Current = found;
        }
    }
}
