using UnityEngine;

/// <summary>
/// Marks the Training-Manager editor camera's free 3D view. The camera's PlayMaker FSM moves it (Fly3DCameraAction);
/// TrainingManagerEditorCameraService finds this component on the camera it creates.
/// </summary>
public class FlyCamera : MonoBehaviour
{
}
