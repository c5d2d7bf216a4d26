/*
 * Base for descriptor components that validate themselves by reporting which serialized fields are
 * null.
 */
using UnityEngine;

public abstract class BaseDescriptor : MonoBehaviour, IValidation
{
    string _validateMsg = string.Empty;

    public string ValidateMsg
    {
        get { return _validateMsg; }
        protected set { _validateMsg = value; }
    }

    /// <summary>
    /// Returns true when no field is null. Otherwise the message holds the Title line followed by
    /// the list of null fields.
    /// </summary>
    public virtual bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string msg = string.Empty;

        bool hasNull = ValidationUtils.AreThereNullFields(this, out msg);
        if (hasNull)
        {
            ValidateMsg += Title();
            ValidateMsg += msg;
        }

        return !hasNull;
    }

    protected string Title()
    {
        // For example: "GameObject: Plate Component: PlateDescriptor" plus a newline.
        return $"GameObject: {this.gameObject.name} Component: {this.GetType().Name}\n";
    }

    public ValidationInfo Validate()
    {
        return new ValidationInfo(ValidateDescriptor(), ValidateMsg, this.gameObject);
    }
}
