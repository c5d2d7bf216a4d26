// Who perceives a stimulus (the perceiving vehicle's eyes): where it is and where it looks.
using UnityEngine;

namespace Perception.Awareness
{
    public interface IAwareness
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
    }
}
