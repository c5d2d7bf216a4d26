// The passengers' walk graph of a vehicle, serialized in a GraphAsset and handed to the passengers' graph managers.
using System;

namespace PathFinding
{
    [Serializable]
    public class Graph
    {
    }
}
