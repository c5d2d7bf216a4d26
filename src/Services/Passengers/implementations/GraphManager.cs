using UnityEngine;

// The walk graph of one passengers section, kept under the section's object and handed to the passengers' FSMs.
namespace PathFinding
{
    public class GraphManager : MonoBehaviour
    {
        private Graph graph;

        public static GraphManager Create(string name, Transform root, Graph graph)
        {
            GameObject go = new GameObject(name);
            GraphManager manager = go.AddComponent<GraphManager>();
            root.AddChildAndResetItsLocalPositionAndRotation(manager.transform);
            manager.graph = graph;
            return manager;
        }
    }
}
