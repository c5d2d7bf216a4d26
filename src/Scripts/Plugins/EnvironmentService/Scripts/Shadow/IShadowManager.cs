using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

// The project's IShadowManager: the public surface of ShadowManager, which implements it.
namespace TellaDor.Services.EnvironmentService.Shadow
{
    public interface IShadowManager
    {
        void ToggleTunnelDistance();
        void OutOfTunnel();
    }
}
