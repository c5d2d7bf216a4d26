using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

// The project's IGlobalVRService: the public surface of GlobalVRService, which implements it, plus IGlobalService.
namespace TellaDor.Services.VR
{
    public interface IGlobalVRService : IGlobalService
    {
        void LoadCalibration();
        bool UsesLeapMotion();
        bool IsVR();
        void DebugBaseStations(bool debug);
        void SetDebugCenter(Transform parent);
        Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece);
    }
}
