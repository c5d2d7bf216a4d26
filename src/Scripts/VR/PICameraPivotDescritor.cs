/// <summary>
/// Overrides every check, including the transform and base ones; always valid.
/// </summary>
public class PICameraPivotDescritor : CameraPivotDescritor
{
    public override bool ValidateDescriptor()
    {
        //NO JOINT NEEDED
        return true;
    }
}
