/*
 * Applies the shadow preset for a daytime to Unity's QualitySettings. It reads the ShadowSetting
 * asset once the scenery service is ready and then signals that the bridge is ready. It remembers
 * the last applied daytime so the tunnel methods can reapply the same preset with or without the
 * extra tunnel distance.
 */
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
     public class ShadowManager : EnvironmentBridgeManager, IShadowManager
     {
          ShadowSetting _shadowSetting;
          /// <summary>
          /// Starts at the enum's default value and changes only after a preset for the requested
          /// daytime is found.
          /// </summary>
          EnvironmentParams.TDaytime lastDaytime;
          bool usingTunnelDistance = false;

          public ShadowManager(ISceneryService sceneryService) : base(sceneryService)
          {
          }

          protected override void OnSceneryServiceReady(IService service)
          {
               _shadowSetting = _sceneryService.GetScenerySetting<ShadowSetting>();
               SendBridgeReady();
          }

          public override void Apply(EnvironmentParams.TDaytime daytime)
          {
               if (ObjectUtil.IsNull(_shadowSetting))
               {
                    Debug.LogWarning("No se ha definido el ShadowSetting");
                    return;
               }

               var shadowKey = new ShadowKey(daytime);
               if (!_shadowSetting.Setting.TryGetValue(shadowKey, out var shadowValue))
               {
                    Debug.LogWarning($"No se ha encontrado definido el preset de shadow para la siguiente configuración {daytime}");
                    return;
               }

               lastDaytime = daytime;

               // In a tunnel, TunnelDistanceMultiplier is added to the preset distance: a distance
               // of 100 with a value of 20 gives 120.
               QualitySettings.shadowDistance = usingTunnelDistance ? shadowValue.ShadowDistance + _shadowSetting.TunnelDistanceMultiplier : shadowValue.ShadowDistance;
               QualitySettings.shadowCascades = (int)shadowValue.ShadowCascades;
               QualitySettings.shadowCascade2Split = shadowValue.ShadowCascade2Split;
               QualitySettings.shadowCascade4Split = shadowValue.ShadowCascade4Split;
          }

          public void ToggleTunnelDistance()
          {
               usingTunnelDistance = !usingTunnelDistance;
               // Reapplies the remembered daytime; before any successful Apply, that is the enum's
               // default value.
               Apply(lastDaytime);
          }

          public void OutOfTunnel()
          {
               usingTunnelDistance = false;
               Apply(lastDaytime);
          }
     }
}
