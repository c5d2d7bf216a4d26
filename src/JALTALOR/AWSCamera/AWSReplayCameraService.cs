// The project's replay camera service (bound by AWSCameraInstaller in replay mode): the instructor-station pair of
// cameras (PI and PO) used to watch a recorded exercise, moved between the recorded vehicle's pivots like the PI ones.
namespace TellaDor.Services
{
    public class AWSReplayCameraService : AWSPIPOCameraService
    {
    }
}
