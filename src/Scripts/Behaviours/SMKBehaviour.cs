using UnityEngine;

// The project's MonoBehaviour base: Unity's OnDisable is routed to the overridable SMKOnDisable.
public abstract class SMKBehaviour : MonoBehaviour
{
    protected virtual void OnDisable()
    {
        SMKOnDisable();
    }

    public virtual void SMKOnDisable()
    {
    }
}
