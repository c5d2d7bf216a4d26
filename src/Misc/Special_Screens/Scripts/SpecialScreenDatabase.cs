/*
 * Asset listing special screens, each pairing an id with the GameObject shown for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialScreen Database", menuName = "Data/Special Screen DDBB", order = 1)]
public class SpecialScreenDatabase : ScriptableObject
{
    public List<SpecialScreen> specialScreens = new List<SpecialScreen>();

    public SpecialScreen GetScreen(SpecialScreenID id)
    {
        // First throws InvalidOperationException when no entry has the id; if there are
        // duplicates, the earliest one wins.
        return specialScreens.First(sc => sc.id == id);
    }
}

[System.Serializable]
public class SpecialScreen
{
    public SpecialScreenID id;

    public GameObject screenGo;
}
