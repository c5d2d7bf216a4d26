
using TellaDor.Services.VR;
// The project's IHeadTrackingService: the public surface of AbstractHeadTrackingService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IHeadTrackingService : IGlobalService
    {
        void ResetCentering();
    }
}
