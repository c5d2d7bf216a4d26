using UnityEngine;

// The project's IValidation: the public surface of BaseDescriptor, which implements it.
public interface IValidation
{
    string ValidateMsg { get; }
    bool ValidateDescriptor();
    ValidationInfo Validate();
}
