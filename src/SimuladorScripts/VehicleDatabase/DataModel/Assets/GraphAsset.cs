// A user vehicle's passenger walk graph stored as an asset in the vehicle database (common and handicapped graphs).
using UnityEngine;

namespace PathFinding
{
    public class GraphAsset : ScriptableObject
    {
        public Graph graph;
    }
}
