/*
 * Holds a list of GameObjects that carry a BaseDescriptor. On Start it has CreatorTemplates build
 * the simulation objects for each one.
 */
using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;

public class AssetConfigInScene : MonoBehaviour
{
    public List<GameObject> _gos = new List<GameObject>();

    void Start()
    {
        // An empty list, or a null first entry, triggers a refill from this object's children.
        if (_gos.Count == 0 || ObjectUtil.IsNull(_gos[0])) Reset();

        foreach (var go in _gos)
        {
            CreatorTemplates.Instantiate(go.gameObject, Mode.Simulation);
        }
    }

    /// <summary>
    /// Unity also calls Reset in the editor. It appends descriptor children, including inactive
    /// ones, and skips any already listed.
    /// </summary>
    void Reset()
    {
        var baseComponent = GetComponentsInChildren<BaseDescriptor>(true);
        foreach (var base2 in baseComponent)
        {
            if (_gos.Contains(base2.gameObject))
            {
                continue;
            }

            _gos.Add(base2.gameObject);
        }
    }

    public void FindObjects()
    {
        // Scene-wide variant that adds any active descriptor object not yet in the list.
        var baseComponent = FindObjectsOfType<BaseDescriptor>();
        foreach (var base2 in baseComponent)
        {
            if (_gos.Contains(base2.gameObject))
            {
                continue;
            }

            _gos.Add(base2.gameObject);
        }
    }
}
