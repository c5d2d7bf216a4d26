using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VehicleDynamics;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The Ralleria motorcycle settings the Ralleria settings window writes to a JSON file (RalleriaSettings) and
    /// reads back: LoadFromJSON applies a saved file to the motorcycle's controller, lean controller, visual lean,
    /// fall-off generator and panel calibrator (the inverse of the window's WriteToJSON).
    /// </summary>
    public static class RalleriaWindowUtils
    {
        [System.Serializable]
        public class RalleriaSettings
        {
            public float maxSteerAngle;
            public float maxSteerFrontAngleForInclination;
            public float maxSteerBackAngle;
            public float maxVisualInclination;
            public float maxSpeedForTurning;
            public float bodyInclinationMultiplier;
            public float headInclinationMultiplier;
            public float headPitchDeadzone;
            public float seatSensorsLeanFactor;
            public float inclinometerLeanFactor;
            public bool counterSteering;

            public bool brakesFallOff;
            public bool brakesLowGripFallOff;
            public bool collisionFallOff;
            public bool handlebarFallOff;
            public bool leanFallOff;
            public float startingSpeedForHandlerbarFallOff;
            public float handlerbarDeadZoneFallOff;

            public float angularSpeedFactor;
            public float sideForceFactor;
            public float maxAngularSpeed;
            public float minSpeedToActAngularSpeed;
            public float brakeThreshold;
            public float panelHeight;
            public float panelWidth;
            public float panelScaleX;
            public float panelScaleY;

            public List<CurveKeys> handleBarCurve;
            public List<CurveKeys> inclinationCurve;

            public float idleRPM;
            public float idleRPMTorque;
            public float peakRPM;
            public float peakRPMTorque;
            public float maxRPM;
            public float frontBrakes;
            public float rearBrakes;
            public float gearRatio_1;
            public float gearRatio_2;
            public float gearRatio_3;
            public float gearRatio_4;
            public float gearRatio_5;
        }

        // Reads the settings file and applies it; null when there is no such file.
        public static RalleriaSettings LoadFromJSON(string fileName, VehiclePhysics.VPTwoWheelController vp,
            MotorcycleLeanWorkarround leanController, BodyLeanHandler visualInclination,
            FallOffGenerator fallOffGenerator, PanelCalibrator panelCalibrator)
        {
            if (!File.Exists(fileName))
            {
                Debug.LogWarning("Ralleria settings file not found: " + fileName);
                return null;
            }

            RalleriaSettings settings = JsonUtility.FromJson<RalleriaSettings>(File.ReadAllText(fileName));

            vp.maxSteerAngle = settings.maxSteerAngle;
            vp.engine.idleRpm = settings.idleRPM;
            vp.engine.idleRpmTorque = settings.idleRPMTorque;
            vp.engine.peakRpm = settings.peakRPM;
            vp.engine.peakRpmTorque = settings.peakRPMTorque;
            vp.engine.maxRpm = settings.maxRPM;
            vp.brakes.maxBrakeTorque = settings.frontBrakes;
            vp.brakes.handbrakeTorque = settings.rearBrakes;
            vp.gearbox.forwardGearRatios[0] = settings.gearRatio_1;
            vp.gearbox.forwardGearRatios[1] = settings.gearRatio_2;
            vp.gearbox.forwardGearRatios[2] = settings.gearRatio_3;
            vp.gearbox.forwardGearRatios[3] = settings.gearRatio_4;
            vp.gearbox.forwardGearRatios[4] = settings.gearRatio_5;

            leanController.maxSteerFrontAngleForInclinationHelp = settings.maxSteerFrontAngleForInclination;
            leanController.maxSteerBackAngle = settings.maxSteerBackAngle;
            leanController.MaxSpeed = settings.maxSpeedForTurning;
            leanController.bodyInclinationMultiplier = settings.bodyInclinationMultiplier;
            leanController.headInclinationMultiplier = settings.headInclinationMultiplier;
            leanController.headPitchDeadzone = settings.headPitchDeadzone;
            leanController.seatSensorLeanFactor = settings.seatSensorsLeanFactor;
            leanController.inclinometerLeanFactor = settings.inclinometerLeanFactor;
            leanController.counterSteering = settings.counterSteering;
            leanController.angularSpeedFactor = settings.angularSpeedFactor;
            leanController.sideForceFactor = settings.sideForceFactor;
            leanController.maxAngularSpeed = settings.maxAngularSpeed;
            leanController.minSpeedToDoAngularSpeed = settings.minSpeedToActAngularSpeed;
            leanController.brakeThreshold = settings.brakeThreshold;
            if (settings.handleBarCurve != null)
                leanController.m_HandleBarCurve.keys = ToKeyframes(settings.handleBarCurve);
            if (settings.inclinationCurve != null)
                leanController.m_InclinationCurve.keys = ToKeyframes(settings.inclinationCurve);

            visualInclination.maxLean = settings.maxVisualInclination;

            fallOffGenerator.checkFrontBrake = settings.brakesFallOff;
            fallOffGenerator.checkBrakesWithLowGrip = settings.brakesLowGripFallOff;
            fallOffGenerator.checkCollision = settings.collisionFallOff;
            fallOffGenerator.checkHandlebar = settings.handlebarFallOff;
            fallOffGenerator.checkLean = settings.leanFallOff;
            fallOffGenerator.startingSpeedForHandlerbarFallOff = settings.startingSpeedForHandlerbarFallOff;
            fallOffGenerator.handlerbarDeadZoneFallOff = settings.handlerbarDeadZoneFallOff;

            panelCalibrator.height = settings.panelHeight;
            panelCalibrator.width = settings.panelWidth;
            panelCalibrator.scaleX = settings.panelScaleX;
            panelCalibrator.scaleY = settings.panelScaleY;

            return settings;
        }

        private static Keyframe[] ToKeyframes(List<CurveKeys> curve)
        {
            Keyframe[] keyframes = new Keyframe[curve.Count];
            for (int i = 0; i < curve.Count; i++)
            {
                keyframes[i].time = curve[i].time;
                keyframes[i].value = curve[i].value;
                keyframes[i].inTangent = curve[i].inTanget;
                keyframes[i].outTangent = curve[i].outTanget;
            }
            return keyframes;
        }
    }
}
