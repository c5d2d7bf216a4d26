using UnityEngine;

/// <summary>
/// Marks the Training-Manager editor camera's top-down 2D view. The camera's PlayMaker FSM moves and zooms it
/// (Fly2DCameraAction); TrainingManagerEditorCameraService finds this component on the camera it creates.
/// </summary>
public class OrthoCamera : MonoBehaviour
{
}
