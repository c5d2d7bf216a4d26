// Stand-in for Unity (UnityEngine): the object model. Seed, to be completed.
namespace UnityEngine
{
    public class Object { public string name { get; set; } }
    public class Component : Object { public GameObject gameObject { get; internal set; } public Transform transform => gameObject?.transform; }
    public class Behaviour : Component { public bool enabled { get; set; } = true; }
    public class MonoBehaviour : Behaviour { }
    public class ScriptableObject : Object { }
    public class GameObject : Object { public Transform transform { get; internal set; } }
    public class Transform : Component { }
}
