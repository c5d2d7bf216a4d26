// The project's choice of which instructor-station camera (PI, PO or both) a pivot change is applied on (the POINT_*
// names are the older spelling).
namespace TellaDor.Services
{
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
