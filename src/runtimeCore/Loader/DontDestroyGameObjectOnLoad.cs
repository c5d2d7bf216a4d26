using UnityEngine;

/// <summary>
/// Helper to avoid the object being destroyed between scenes.
/// </summary>
public class DontDestroyGameObjectOnLoad : MonoBehaviour {
    void Awake() {
        DontDestroyOnLoad(gameObject);
    }
}
