// The project's logic camera kinds (driving, external, VR, passenger, instructor and point-of-view cameras) and the
// choice of which instructor-station camera a pivot change is applied on (the POINT_* names are the older spelling).
namespace TellaDor.Services
{
    public enum LOGIC_CAMERAS { MAIN, EXTERNAL, VR, OTHER, PI, PI_EXTERNAL, PO, PO_EXTERNAL }

    public enum APPLY_ON_CAMERA
    {
        PI_CAMERA,
        PO_CAMERA,
        BOTH,
        POINT_INSTRUCTOR = PI_CAMERA,
        POINT_OF_VIEW = PO_CAMERA,
        POINT_INSTRUCTOR_AND_POINT_OF_VIEW = BOTH
    }
}
