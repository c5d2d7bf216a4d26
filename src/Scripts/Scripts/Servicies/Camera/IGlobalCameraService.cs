using System;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;
using static ScreenConfiguration;

// The project's IGlobalCameraService: the public surface of GlobalCameraService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IGlobalCameraService : IGlobalService
    {
        Camera GetCamera(int index, MDCameraType type);
        void SetDisplay(Camera camera, ScreenPosition position);
        void SetDisplay(Canvas canvas, ScreenPosition position);
        void SetViewportRect(Camera camera, ScreenPosition position, bool isEffectCamera = false);
        float Width(ScreenPosition position);
        float Height(ScreenPosition position);
        float FullWidth(System.Collections.Generic.List<ScreenPosition> positions);
        float FullHeight(System.Collections.Generic.List<ScreenPosition> positions);
        bool IsMultiDisplay();
    }
}
