namespace TellaDor.Services
{
    /// <summary>
    /// The kind of a logic camera: the driver's view, an external view, the instructor's (PI) and observer's (PO)
    /// views and their external ones, the VR view, or another one.
    /// </summary>
    public enum LOGIC_CAMERAS
    {
        MAIN,
        EXTERNAL,
        PI,
        PI_EXTERNAL,
        PO,
        PO_EXTERNAL,
        VR,
        OTHER
    }
}
