/*
 * Global VR state that outlives scenes. GlobalInitialization starts a coroutine that instantiates
 * the "TrackedDevices" prefab and waits half a second. It then hides that prefab, loads
 * calibration offsets from a file and raises OnServiceReady. Calibrated positions are kept in a
 * dictionary keyed by piece, which GetCalibratedPosition serves. The debug object follows whatever
 * transform SetDebugCenter last supplied. Leap Motion use comes from an integer configuration key.
 */
using TellaDor.Services;
using System;
using TellaDor.Configuration;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace TellaDor.Services.VR
{
    public class GlobalVRService : IGlobalVRService
    {
        [Inject]
        IConfiguration configuration;
        [Inject]
        ICoroutineService coroutine;

        public string ServiceName { get; private set; }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Filled from the calibration file. A later load replaces its contents only when the file
        /// exists.
        /// </summary>
        Dictionary<CalibrableObject.CalibrablePiece, Vector3> calibratedValues;
        GameObject debugVr;
        Transform debugVrPosition;
        
        public GlobalVRService()
        {
            calibratedValues = new Dictionary<CalibrableObject.CalibrablePiece, Vector3>();
        }

        public void GlobalInitialization()
        {
            coroutine.StartCoroutine(this, Initialize());
        }

        private IEnumerator<float> Initialize()
        {
            debugVr = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("TrackedDevices"));

            yield return CoroutineUtils.WaitForSeconds(0.5f);

            DebugBaseStations(false);
            LoadCalibratedValues();

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }

        public void LoadCalibration()
        {
            LoadCalibratedValues();
        }

        private void LoadCalibratedValues()
        {
            // If the file is missing, the values from the previous load stay in place.
            if (!File.Exists(Application.dataPath + "/../Temp/calibration.vrc")) return;

            calibratedValues.Clear();

            using (StreamReader sr = new StreamReader(Application.dataPath + "/../Temp/calibration.vrc"))
            {
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();
                    var arr = line.Split(';');
                    // Each line is "piece;x;y;z", so "2;0.1;1.5;-0.3" stores piece 2 at (0.1, 1.5,
                    // -0.3). float.Parse uses the current culture's decimal separator. A malformed
                    // line throws and stops reading, leaving only the lines read before it.
                    calibratedValues[(CalibrableObject.CalibrablePiece) int.Parse(arr[0])] = new Vector3(
                        float.Parse(arr[1]),
                        float.Parse(arr[2]),
                        float.Parse(arr[3])
                    );
                }
            }
        }

        public bool UsesLeapMotion()
        {
            return ConfigUsesLeapMotion();
        }

        public bool IsVR()
        {
            return XRDevice.isPresent;
        }

        /// <summary>
        /// Any exception is swallowed, so calls made before Initialize has created debugVr do
        /// nothing. A null debugVrPosition parents the object to the scene root.
        /// </summary>
        public void DebugBaseStations(bool debug)
        {
            try
            {
                debugVr.transform.parent = debugVrPosition;
                TransformUtils.ResetLocalTransform(debugVr.transform);
                debugVr.SetActive(debug);
            }
            catch { }
        }

        public void SetDebugCenter(Transform parent)
        {
            debugVrPosition = parent;
            // Re-parents the debug object under the new centre while keeping its current
            // visibility.
            DebugBaseStations(ObjectUtil.IsNotNull(debugVr) && debugVr.activeInHierarchy);
        }

        public Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece)
        {
            // Pieces absent from the file return the CalibrableObject.INVALID_POSITION sentinel
            // rather than throwing.
            return calibratedValues.ContainsKey(piece) ? calibratedValues[piece] : CalibrableObject.INVALID_POSITION;
        }

        private bool ConfigUsesLeapMotion()
        {
            var value = false;

            try
            {
                // Any non-zero value means true. A missing key or any other exception yields
                // false.
                value = configuration.GetIntValue("Configuration_Uses_LeapMotion") != 0;
            }
            catch (Exception)
            {
                value = false;
            }

            return value;
        }

    }
}
