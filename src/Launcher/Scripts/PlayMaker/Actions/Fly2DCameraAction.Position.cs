// The project's Fly2DCameraAction, its other partial half: the camera position the action steers towards.
using UnityEngine;

public partial class Fly2DCameraAction
{
    private Vector3 _mPos;
}
