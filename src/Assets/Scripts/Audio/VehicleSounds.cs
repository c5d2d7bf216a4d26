/*
 * Holds an inspector-assigned array of GameObjects, exposed read-only.
 */
using UnityEngine;
using AK;
using AK.Wwise;
using Zenject;

public class VehicleSounds : ScriptableObject
{
    [SerializeField] GameObject[] _audioPieces;

    public GameObject[] audioPieces
    { get { return _audioPieces; } }
}
