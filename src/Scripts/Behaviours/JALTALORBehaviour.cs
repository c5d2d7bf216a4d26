// The project's MonoBehaviour base under its JALTALOR name: the same base as SMKBehaviour, whose OnDisable hook
// it forwards to JALTALOROnDisable.
public abstract class JALTALORBehaviour : SMKBehaviour
{
    public override void SMKOnDisable()
    {
        JALTALOROnDisable();
    }

    public virtual void JALTALOROnDisable()
    {
    }
}
