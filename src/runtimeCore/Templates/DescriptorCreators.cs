/*
 * Wraps a descriptor in a TClass instance. Both static factories build TClass through its
 * parameterless constructor and store the descriptor before returning it, so Descriptor is set
 * before CreateGOs can be called. They return null instead when no descriptor is found or given.
 */
using TellaDor.SimulatorModes;
using UnityEngine;

public abstract class DescriptorCreators <TDescriptor, TClass> where TClass : DescriptorCreators<TDescriptor, TClass>, new()
{
    public TDescriptor Descriptor { get; private set; }

    private void Init(TDescriptor descriptor)
    {
        Descriptor = descriptor;
    }

    public abstract void CreateGOs(Mode mode);

    public static TClass Create(GameObject vehicle)
    {
        TDescriptor vd = vehicle.GetComponent<TDescriptor>();

        if (vd != null)
        {
            TClass vtc = new TClass();
            vtc.Init(vd);
            return vtc;
        }

        return null;
    }

    public static TClass CreateWithDescriptor(TDescriptor c)
    {
        if (c != null)
        {
            TClass vtc = new TClass();
            vtc.Init(c);
            return vtc;
        }
        return null;
    }
}
