
// The project's IHeadTrackingService: the public surface of AbstractHeadTrackingService, which implements it, plus IGlobalService.
namespace TellaDor.Services.VR
{
    public interface IHeadTrackingService : IGlobalService
    {
        void ResetCentering();
    }
}
