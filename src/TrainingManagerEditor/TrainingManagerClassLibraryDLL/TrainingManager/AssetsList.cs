/*
 * A ScriptableObject that groups ScriptableUI entries under an icon pair and a description.
 * Sublists nests further AssetsList assets, forming a tree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TrainingManager
{
    [Serializable]
    public class AssetsList : ScriptableObject
    {
        public Sprite Icon;
        public Sprite IconHover;

        public string Description;
        // Other asset lists inside this asset list
        public List<AssetsList> Sublists;

        public List<ScriptableUI> list;
    }
}
