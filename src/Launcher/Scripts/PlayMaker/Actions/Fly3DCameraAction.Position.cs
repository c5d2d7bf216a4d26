// The project's Fly3DCameraAction, its other partial half: the camera position the action steers towards.
using UnityEngine;

public partial class Fly3DCameraAction
{
    private Vector3 _mPos;
}
