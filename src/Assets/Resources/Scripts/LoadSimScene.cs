/*
 * On start, loads SimulationScene additively, on top of the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSimScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("SimulationScene", LoadSceneMode.Additive);
    }
}
