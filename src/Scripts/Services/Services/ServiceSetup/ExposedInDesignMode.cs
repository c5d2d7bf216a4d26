using System;

namespace TellaDor.Services
{
/// <summary>
/// Attribute for declarative services.
/// Used to identify the Service declaration var to expose in the Unity Editor.
/// </summary>
public class ExposedInDesignMode : Attribute
{
	public ExposedInDesignMode()
	{
	}

    public ExposedInDesignMode(string declaredName)
    {
        this.declaredName = declaredName;
    }

    public string declaredName
    {
        get;
        set;
    }

}
}
