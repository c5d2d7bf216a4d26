/*
 * Pop-up data subclass that adds only a settable HasFinished flag.
 */
using TellaDor.IO;
using TellaDor.Constants;
using TellaDor.TextReferences;
using TellaDor.HUD;

public class WSPopUpData : PopUpData
{
	public WSPopUpData()
	: base()
	{
	}

    public bool HasFinished
    {
        get;
        set;
    }
}
