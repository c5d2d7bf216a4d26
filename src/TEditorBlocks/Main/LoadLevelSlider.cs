/*
 * Declares an empty MonoBehaviour that adds no fields or behavior.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

namespace TrainingManager {
    public class LoadLevelSlider : MonoBehaviour {
        
    }
}
