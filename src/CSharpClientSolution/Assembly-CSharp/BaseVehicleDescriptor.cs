/*
 * Base for vehicle descriptor components. Validation uses ValidationUtils to check the component's
 * fields for nulls. A failure message starts with the GameObject and component names. Validate
 * packs the result, the message and the GameObject into a ValidationInfo. BellowsDescriptor only
 * adds the platform and bellows transforms.
 */
using UnityEngine;

public abstract class BaseVehicleDescriptor : MonoBehaviour, IValidation
{
    private string validateMsg = string.Empty;

    public string ValidateMsg
    {
        get { return validateMsg; }
        protected set { validateMsg = value; }
    }

    public virtual bool ValidateDescriptor()
    {
        // The message is cleared first, so text from an earlier run is not carried over by the +=
        // below. After a successful check the message stays empty.
        ValidateMsg = string.Empty;
        string msg = string.Empty;
        bool nullFieldsDetected = ValidationUtils.AreThereNullFields(this, out msg);

        if (nullFieldsDetected)
        {
            ValidateMsg += Title();
            ValidateMsg += msg;
        }

        return !nullFieldsDetected;
    }

    protected string Title()
    {
        return string.Format("GameObject: {0} Component: {1}\n", gameObject.name, GetType().Name);
    }

    public ValidationInfo Validate()
    {
        // ValidateDescriptor is evaluated before ValidateMsg is read, so the message belongs to
        // this run.
        return new ValidationInfo(ValidateDescriptor(), ValidateMsg, gameObject);
    }
}

public class BellowsDescriptor : BaseVehicleDescriptor
{
    public Transform platform;
    public Transform bellows;
}
