/*
 * Builds a runtime tuning panel for a two-wheeled vehicle. On start it finds the physics
 * controller, lean controller, body-lean handler, fall-off generator and panel calibrator in the
 * scene. On each GUI pass it draws collapsible sections whose fields read those components' live
 * values and write edits straight back. Section open states live in boolean fields passed by
 * reference to PrintOpenSymbol, so they persist between passes. Below the scroll view, file
 * buttons either write a snapshot of the tuned values as JSON or hand a chosen file to
 * RalleriaWindowUtils.LoadFromJSON together with the live components.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Input;
using System.Linq;
using System;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class RalleriaYBRSettingsWindow : BaseWindow
    {
        /// <summary>
        /// The open* flags hold each section's collapsed or expanded state and are flipped through
        /// PrintOpenSymbol's ref parameter; all start false, so every section starts collapsed.
        /// </summary>
        bool
            openTurningParameters,
            openHandleBarCurveParameters,
            openInclinationCurveParameters,
            openEngineParameters,
            openBrakeParameters,
            openFallOffParameters,
            enableAllFallOff,
            openAngularSpeedParameters,
            openPanelParameters,
            lastFallOffValue;
        /// <summary>
        /// File name stems edited in the text boxes under the scroll view; the default save stem
        /// becomes Assets/configuration/data/RalleriaSettings/RalleriaSettings.txt.
        /// </summary>
        string saveName = "RalleriaSettings";
        string loadName = "RalleriaSettingsDefault";
        /// <summary>
        /// Scene components located once in DoStart; the Print methods dereference them with no
        /// null checks, so DoStart must run before drawing and each component must exist in the
        /// scene.
        /// </summary>
        VehicleDynamics.Input.MotorcycleInput input;
        VehicleDynamics.Input.LeanInput leanInput;
        VehicleDynamics.MotorcycleLeanWorkarround leanController;
        VehiclePhysics.VPTwoWheelController vp;
        /// <summary>
        /// Editors wrapping the lean controller's two curves; their ModifyCurve result is assigned
        /// back to the controller whenever the matching section is drawn open.
        /// </summary>
        RuntimeCurveEditor handleBarCurveEditor, inclinationCurveEditor;
        BodyLeanHandler visualInclination;

        /// <summary>
        /// Scroll offset returned by BeginScrollView and passed back in on the next pass, which is
        /// what keeps the scroll position between GUI passes.
        /// </summary>
        Vector2 scroll = Vector2.zero;
        Vector2 size = new Vector2(1000, 800);

        FallOffGenerator fallOffGenerator;
        PanelCalibrator panelCalibrator;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            // FindObjectOfType returns one active matching object or null, so with several
            // vehicles in the scene only one of them is tuned.
            vp = FindObjectOfType<VehiclePhysics.VPTwoWheelController>();
            input = FindObjectOfType<VehicleDynamics.Input.MotorcycleInput>();

            // Needs input to be found first; the lean input is used only to display the VR stick
            // reading.
            leanInput = input.lean;
            leanController = FindObjectOfType<MotorcycleLeanWorkarround>();
            // The body-lean handler is reached through the user motorcycle component, so this line
            // throws if that component is absent.
            visualInclination = FindObjectOfType<TellaDor.Vehicles.UserVehicleMotorcycle>().bodyLeanHandler;
            fallOffGenerator = FindObjectOfType<FallOffGenerator>();
            panelCalibrator = FindObjectOfType<PanelCalibrator>();
            // The curve editors are built only after leanController is known because each wraps
            // one of its curves, and Init runs here before any ModifyCurve call from PrintWindow.
            handleBarCurveEditor = new RuntimeCurveEditor(leanController.m_HandleBarCurve);
            handleBarCurveEditor.Init();
            inclinationCurveEditor = new RuntimeCurveEditor(leanController.m_InclinationCurve);
            inclinationCurveEditor.Init();
        }

        protected override void PrintWindow()
        {
            // Sections are laid out inside the scroll view and the file options after
            // EndScrollView, so the save and load controls stay below the scrolled area; each
            // Begin layout call must be matched by its End.
            scroll = GUILayout.BeginScrollView(scroll);

            PrintTurningParameters();
            PrintSpace();
            PrintHandlebarParameters();
            PrintSpace();
            PrintInclinationParameters();
            PrintSpace();
            PrintEngineParameters();
            PrintSpace();
            PrintBrakesParameters();
            PrintSpace();
            PrintFallOffParameters();
            PrintSpace();
            PrintAngularSpeed();
            PrintSpace();
            PrintPanelParameters();

            GUILayout.EndScrollView();
            PrintFileOptions();
        }

        /// <summary>
        /// Draws steering and lean settings in rows of three. Each float box shows the current
        /// value, parses the returned text and writes only on success, so empty or non-numeric text
        /// such as "abc" leaves the field unchanged and the old value is redrawn next pass.
        /// </summary>
        private void PrintTurningParameters()
        {
            PrintOpenSymbol(ref openTurningParameters, "Turning Parameters");
            if (openTurningParameters)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Max Steer Angle: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.maxSteerAngle.ToString(), GUILayout.Width(150)), out float parsedMaxSteerAngle)) vp.maxSteerAngle = parsedMaxSteerAngle;
                GUILayout.Label("Max Steer Front Angle For Inclination: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.maxSteerFrontAngleForInclinationHelp.ToString(), GUILayout.Width(150)), out float parsedMaxSteerFrontAngleForInclinationHelp)) leanController.maxSteerFrontAngleForInclinationHelp = parsedMaxSteerFrontAngleForInclinationHelp;
                GUILayout.Label("Max Steer Back Angle: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.maxSteerBackAngle.ToString(), GUILayout.Width(150)), out float parsedMaxSteerBackAngle)) leanController.maxSteerBackAngle = parsedMaxSteerBackAngle;
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Max Visual Inclination: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(visualInclination.maxLean.ToString(), GUILayout.Width(150)), out float parsedMaxLean)) visualInclination.maxLean = parsedMaxLean;
                GUILayout.Label("Max Speed for turning: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.MaxSpeed.ToString(), GUILayout.Width(150)), out float parsedMaxSpeed)) leanController.MaxSpeed = parsedMaxSpeed;
                GUILayout.Label("Inclination Deadzone: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.inclinationDeadzone.ToString(), GUILayout.Width(150)), out float parsedInclinationDeadzone)) leanController.inclinationDeadzone = parsedInclinationDeadzone;
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Body Inclination Multiplier: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.bodyInclinationMultiplier.ToString(), GUILayout.Width(150)), out float parsedBodyInclinationMultiplier)) leanController.bodyInclinationMultiplier = parsedBodyInclinationMultiplier;
                GUILayout.Label("Head Turning Inclination Multiplier: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.headInclinationMultiplier.ToString(), GUILayout.Width(150)), out float parsedHeadInclinationMultiplier)) leanController.headInclinationMultiplier = parsedHeadInclinationMultiplier;
                GUILayout.Label("Head Pitch Deadzone: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.headPitchDeadzone.ToString(), GUILayout.Width(150)), out float parsedHeadPitchDeadzone)) leanController.headPitchDeadzone = parsedHeadPitchDeadzone;
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                // Toggle returns the new state each pass, and assigning it back keeps the checkbox
                // and counterSteering in step.
                leanController.counterSteering = GUILayout.Toggle(leanController.counterSteering, "Activate Counter Steering",GUILayout.Width(150));
                GUILayout.Label("Seat sensors inclination factor: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.seatSensorLeanFactor.ToString(), GUILayout.Width(150)), out float parsedSeatSensorLeanFactor)) leanController.seatSensorLeanFactor = parsedSeatSensorLeanFactor;
                GUILayout.Label("VR stick inclinometer inclination factor: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(leanController.inclinometerLeanFactor.ToString(), GUILayout.Width(150)), out float parsedInclinometerLeanFactor)) leanController.inclinometerLeanFactor = parsedInclinometerLeanFactor;
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("VR Stick Value: ", GUILayout.Width(150));
                // The returned text is discarded, so this box only displays the current
                // inclinometer reading and any typing is replaced on the next pass.
                GUILayout.TextField(leanInput.inclinometerValue.ToString(), GUILayout.Width(150));
                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// The handlebar curve is replaced by the editor's result only while this section is open;
        /// when collapsed the curve keeps whatever was last assigned.
        /// </summary>
        private void PrintHandlebarParameters()
        {
            PrintOpenSymbol(ref openHandleBarCurveParameters, "Handle Bar Curve Parameters");
            if (openHandleBarCurveParameters)
            {
                GUILayout.Label("Handle Bar Curve: ", GUILayout.Width(150));
                leanController.m_HandleBarCurve = handleBarCurveEditor.ModifyCurve();
            }
        }

        /// <summary>
        /// Same pattern as the handlebar section, applied to the inclination curve and its own
        /// editor.
        /// </summary>
        private void PrintInclinationParameters()
        {
            PrintOpenSymbol(ref openInclinationCurveParameters, "Inclination Curve Parameters");
            if (openInclinationCurveParameters)
            {
                GUILayout.Label("Inclination Curve: ", GUILayout.Width(150));
                leanController.m_InclinationCurve = inclinationCurveEditor.ModifyCurve();
            }
        }

        /// <summary>
        /// Uses the same parse-then-write pattern as the turning section. The gear rows index
        /// forwardGearRatios 0 to 4, so the gearbox needs at least five forward ratios or opening
        /// this section throws.
        /// </summary>
        private void PrintEngineParameters()
        {
            PrintOpenSymbol(ref openEngineParameters, "Engine Parameters");
            if (openEngineParameters)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Idle RPM: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.engine.idleRpm.ToString(), GUILayout.Width(150)), out float parsedIdleRpm)) vp.engine.idleRpm = parsedIdleRpm;
                GUILayout.Label("Peak RPM: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.engine.peakRpm.ToString(), GUILayout.Width(150)), out float parsedPeakRpm)) vp.engine.peakRpm = parsedPeakRpm;
                GUILayout.EndHorizontal();
                
                GUILayout.BeginHorizontal();
                GUILayout.Label("Idle RPM Torque: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.engine.idleRpmTorque.ToString(), GUILayout.Width(150)), out float parsedIdleRpmTorque)) vp.engine.idleRpmTorque = parsedIdleRpmTorque;
                GUILayout.Label("Peak RPM Torque: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.engine.peakRpmTorque.ToString(), GUILayout.Width(150)), out float parsedPeakRpmTorque)) vp.engine.peakRpmTorque = parsedPeakRpmTorque;
                GUILayout.EndHorizontal();
                // An empty label serves as a vertical gap between the torque rows and the max RPM
                // row.
                GUILayout.Label(" ");

                GUILayout.BeginHorizontal();
                GUILayout.Label("Max RPM: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.engine.maxRpm.ToString(), GUILayout.Width(150)), out float parsedMaxRpm)) vp.engine.maxRpm = parsedMaxRpm;
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Gear 1 ratio : ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.gearbox.forwardGearRatios[0].ToString(), GUILayout.Width(150)), out float parsedForwardGearRatios0)) vp.gearbox.forwardGearRatios[0] = parsedForwardGearRatios0;
                GUILayout.Label("Gear 2 ratio : ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.gearbox.forwardGearRatios[1].ToString(), GUILayout.Width(150)), out float parsedForwardGearRatios1)) vp.gearbox.forwardGearRatios[1] = parsedForwardGearRatios1;
                GUILayout.Label("Gear 3 ratio : ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.gearbox.forwardGearRatios[2].ToString(), GUILayout.Width(150)), out float parsedForwardGearRatios2)) vp.gearbox.forwardGearRatios[2] = parsedForwardGearRatios2;
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Gear 4 ratio : ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.gearbox.forwardGearRatios[3].ToString(), GUILayout.Width(150)), out float parsedForwardGearRatios3)) vp.gearbox.forwardGearRatios[3] = parsedForwardGearRatios3;
                GUILayout.Label("Gear 5 ratio : ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.gearbox.forwardGearRatios[4].ToString(), GUILayout.Width(150)), out float parsedForwardGearRatios4)) vp.gearbox.forwardGearRatios[4] = parsedForwardGearRatios4;
                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Front maps to maxBrakeTorque and rear to handbrakeTorque; WriteToJSON stores them as
        /// frontBrakes and rearBrakes.
        /// </summary>
        private void PrintBrakesParameters()
        {
            PrintOpenSymbol(ref openBrakeParameters, "Brakes Parameters");
            if (openBrakeParameters)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Front Brakes: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.brakes.maxBrakeTorque.ToString(), GUILayout.Width(150)), out float parsedMaxBrakeTorque)) vp.brakes.maxBrakeTorque = parsedMaxBrakeTorque;
                GUILayout.Label("Rear Brakes: ", GUILayout.Width(150));
                if (float.TryParse(GUILayout.TextField(vp.brakes.handbrakeTorque.ToString(), GUILayout.Width(150)), out float parsedHandbrakeTorque)) vp.brakes.handbrakeTorque = parsedHandbrakeTorque;
                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Fall-off checks are plain toggles written back every pass, plus two numeric thresholds
        /// for the handlebar check in narrower 50-pixel boxes.
        /// </summary>
        private void PrintFallOffParameters()
        {
            PrintOpenSymbol(ref openFallOffParameters, "Fall Off Parameters");
            if (openFallOffParameters)
            {
                GUILayout.BeginHorizontal();
                fallOffGenerator.checkBrakesWithLowGrip = GUILayout.Toggle(fallOffGenerator.checkBrakesWithLowGrip, "Fall Off If Brakes Have Low Grip", GUILayout.Width(250));

                fallOffGenerator.checkCollision = GUILayout.Toggle(fallOffGenerator.checkCollision, "Fall Off If Collision", GUILayout.Width(250));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                // One checkbox drives both brake checks: the chained assignment stores the toggle
                // result in checkRearBrake and then checkFrontBrake, so the two stay equal and
                // WriteToJSON saves only checkFrontBrake.
                fallOffGenerator.checkFrontBrake = fallOffGenerator.checkRearBrake = GUILayout.Toggle(fallOffGenerator.checkFrontBrake, "Fall Off If Wrong Braking", GUILayout.Width(250));
                
                fallOffGenerator.checkLean = GUILayout.Toggle(fallOffGenerator.checkLean, "Fall Off Because Lean", GUILayout.Width(250));
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                fallOffGenerator.checkHandlebar = GUILayout.Toggle(fallOffGenerator.checkHandlebar, "Fall Off Because Handlebar", GUILayout.Width(250));
                GUILayout.Label("Start Speed For Posible Handlebar Fall Off : ", GUILayout.Width(250));
                if (float.TryParse(GUILayout.TextField(fallOffGenerator.startingSpeedForHandlerbarFallOff.ToString(), GUILayout.Width(50)), out float parsedStartingSpeedForHandlerbarFallOff)) fallOffGenerator.startingSpeedForHandlerbarFallOff = parsedStartingSpeedForHandlerbarFallOff;
                GUILayout.Label("Handlerbar Steer Deadzone For Posible Fall Off : ", GUILayout.Width(250));
                if (float.TryParse(GUILayout.TextField(fallOffGenerator.handlerbarDeadZoneFallOff.ToString(), GUILayout.Width(50)), out float parsedHandlerbarDeadZoneFallOff)) fallOffGenerator.handlerbarDeadZoneFallOff = parsedHandlerbarDeadZoneFallOff;
                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Drawn outside the scroll view; the write path uses saveName and the load path uses
        /// loadName, both edited in place each pass.
        /// </summary>
        private void PrintFileOptions()
        {
            GUILayout.BeginHorizontal();
            // Button returns true only on the pass that registers the click, so one click writes
            // the file once.
            if (GUILayout.Button("Write To File"))
                WriteToJSON("Assets/configuration/data/RalleriaSettings/" + saveName + ".txt");
            saveName = GUILayout.TextField(saveName, GUILayout.Width(150));
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Load From File"))
            {
                // Uses the same path scheme as saving; with the default stem it reads
                // Assets/configuration/data/RalleriaSettings/RalleriaSettingsDefault.txt, and it
                // receives the live components alongside the path.
                RalleriaWindowUtils.RalleriaSettings settings = RalleriaWindowUtils.LoadFromJSON("Assets/configuration/data/RalleriaSettings/" + loadName + ".txt", vp, leanController, visualInclination, fallOffGenerator, panelCalibrator);
            }
            loadName = GUILayout.TextField(loadName, GUILayout.Width(150));
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Converts stored CurveKeys into Unity Keyframes and assigns complete arrays to both
        /// curves, then copies the engine, brake and gear values onto the physics controller.
        /// </summary>
        private void RewriteGraphs(RalleriaWindowUtils.RalleriaSettings settings)
        {
            // Keyframe is a struct, so setting fields on keyframes[i] edits the array element in
            // place; the filled array is assigned to the curve only after the loop.
            Keyframe[] keyframes = new Keyframe[settings.handleBarCurve.Count()];
            for (int i = 0; i < settings.handleBarCurve.Count(); i++)
            {
                handleBarCurveEditor.AllowOverwrite();
                keyframes[i].time = settings.handleBarCurve[i].time;
                keyframes[i].value = settings.handleBarCurve[i].value;
                keyframes[i].inTangent = settings.handleBarCurve[i].inTanget;
                keyframes[i].outTangent = settings.handleBarCurve[i].outTanget;
            }
            // Assigning keys replaces every key at once; an empty stored list leaves the curve
            // with no keys.
            leanController.m_HandleBarCurve.keys = keyframes;

            Keyframe[] keyframesI = new Keyframe[settings.inclinationCurve.Count()];
            for (int i = 0; i < settings.inclinationCurve.Count(); i++)
            {
                inclinationCurveEditor.AllowOverwrite();
                keyframesI[i].time = settings.inclinationCurve[i].time;
                keyframesI[i].value = settings.inclinationCurve[i].value;
                keyframesI[i].inTangent = settings.inclinationCurve[i].inTanget;
                keyframesI[i].outTangent = settings.inclinationCurve[i].outTanget;
            }
            leanController.m_InclinationCurve.keys = keyframesI;

            vp.engine.idleRpm = settings.idleRPM;
            vp.engine.idleRpmTorque = settings.idleRPMTorque;
            vp.engine.peakRpm = settings.peakRPM;
            vp.engine.peakRpmTorque = settings.peakRPMTorque;
            vp.engine.maxRpm = settings.maxRPM;
            vp.brakes.maxBrakeTorque = settings.frontBrakes;
            vp.brakes.handbrakeTorque = settings.rearBrakes;

            // Same index rule as the engine section: at least five forward ratios must exist.
            vp.gearbox.forwardGearRatios[0] = settings.gearRatio_1;
            vp.gearbox.forwardGearRatios[1] = settings.gearRatio_2;
            vp.gearbox.forwardGearRatios[2] = settings.gearRatio_3;
            vp.gearbox.forwardGearRatios[3] = settings.gearRatio_4;
            vp.gearbox.forwardGearRatios[4] = settings.gearRatio_5;
        }

        /// <summary>
        /// Sliders come from RuntimeOnGUIUtils, whose out argument writes the result straight into
        /// the lean controller field. The four sub-settings are drawn only while doAngularSpeed is
        /// on, yet WriteToJSON saves them either way.
        /// </summary>
        private void PrintAngularSpeed()
        {
            PrintOpenSymbol(ref openAngularSpeedParameters, "Angular Speed Parameters");
            if (openAngularSpeedParameters)
            {
                RuntimeOnGUIUtils.PrintSlider("Max Angular Speed", leanController.maxAngularSpeed, 0f, 7f, out leanController.maxAngularSpeed);
                RuntimeOnGUIUtils.PrintBool("Change Angular Speed", leanController.doAngularSpeed, out leanController.doAngularSpeed);
                if (leanController.doAngularSpeed)
                {
                    RuntimeOnGUIUtils.PrintSlider("Min Speed To Act", leanController.minSpeedToDoAngularSpeed, 0.1f, 27f, out leanController.minSpeedToDoAngularSpeed);
                    RuntimeOnGUIUtils.PrintSlider("Brake Threshold", leanController.brakeThreshold, 0f, 1f, out leanController.brakeThreshold);
                    RuntimeOnGUIUtils.PrintSlider("Angular Speed Factor", leanController.angularSpeedFactor, 0f, 10f,out leanController.angularSpeedFactor);
                    RuntimeOnGUIUtils.PrintSlider("Side Force Factor", leanController.sideForceFactor, -4f, 4f, out leanController.sideForceFactor);
                }
            }
        }

        /// <summary>
        /// Position and scale sliders write directly into the panel calibrator fields.
        /// </summary>
        private void PrintPanelParameters()
        {
            PrintOpenSymbol(ref openPanelParameters, "Panel Parameters");
            if (openPanelParameters)
            {
                RuntimeOnGUIUtils.PrintSlider("Panel x position", panelCalibrator.width, -1000f, 1000f, out panelCalibrator.width);
                RuntimeOnGUIUtils.PrintSlider("Panel Y position", panelCalibrator.height, -1000f, 1000f, out panelCalibrator.height);
                RuntimeOnGUIUtils.PrintSlider("Panel Scale", panelCalibrator.scaleX, 0.1f, 2f, out panelCalibrator.scaleX);

                // Copying scaleX into scaleY on each open pass keeps the panel scale uniform;
                // while the section is collapsed scaleY is left as it was.
                panelCalibrator.scaleY = panelCalibrator.scaleX;
            }
        }

        /// <summary>
        /// A blank label 30 pixels high separates consecutive sections.
        /// </summary>
        private void PrintSpace()
        {
            GUILayout.Label(" ", GUILayout.Height(30));
        }

        /// <summary>
        /// Takes the section flag by ref so a click flips the caller's field itself; ▼ marks an
        /// open section and ▶ a closed one.
        /// </summary>
        private void PrintOpenSymbol(ref bool openValue, string label)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(openValue ? "▼" : "▶", GUILayout.Width(25)))
                openValue = !openValue;

            GUILayout.Label(label);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Copies the live component values into a new RalleriaSettings, turns each curve key into
        /// a CurveKeys entry, and writes the JsonUtility output as a single line of text.
        /// </summary>
        private void WriteToJSON(string fileName)
        {
            RalleriaWindowUtils.RalleriaSettings settings = new RalleriaWindowUtils.RalleriaSettings();

            settings.maxSteerAngle = vp.maxSteerAngle;
            settings.maxSteerFrontAngleForInclination = leanController.maxSteerFrontAngleForInclinationHelp;
            settings.maxSteerBackAngle = leanController.maxSteerBackAngle;
            settings.maxVisualInclination = visualInclination.maxLean;
            settings.maxSpeedForTurning = leanController.MaxSpeed;
            settings.bodyInclinationMultiplier = leanController.bodyInclinationMultiplier;
            settings.headInclinationMultiplier = leanController.headInclinationMultiplier;
            settings.headPitchDeadzone = leanController.headPitchDeadzone;
            settings.seatSensorsLeanFactor = leanController.seatSensorLeanFactor;
            settings.inclinometerLeanFactor = leanController.inclinometerLeanFactor;
            settings.counterSteering = leanController.counterSteering;

            // Only the front flag is saved, since the fall-off toggle keeps checkRearBrake equal
            // to it.
            settings.brakesFallOff = fallOffGenerator.checkFrontBrake;
            settings.brakesLowGripFallOff = fallOffGenerator.checkBrakesWithLowGrip;
            settings.collisionFallOff = fallOffGenerator.checkCollision;
            settings.handlebarFallOff = fallOffGenerator.checkHandlebar;
            settings.leanFallOff = fallOffGenerator.checkLean;
            settings.startingSpeedForHandlerbarFallOff = fallOffGenerator.startingSpeedForHandlerbarFallOff;
            settings.handlerbarDeadZoneFallOff = fallOffGenerator.handlerbarDeadZoneFallOff;

            settings.angularSpeedFactor = leanController.angularSpeedFactor;
            settings.sideForceFactor = leanController.sideForceFactor;
            settings.maxAngularSpeed = leanController.maxAngularSpeed;
            settings.minSpeedToActAngularSpeed = leanController.minSpeedToDoAngularSpeed;
            settings.brakeThreshold = leanController.brakeThreshold;
            settings.panelHeight = panelCalibrator.height;
            settings.panelWidth = panelCalibrator.width;
            settings.panelScaleX = panelCalibrator.scaleX;
            settings.panelScaleY = panelCalibrator.scaleY;

            // Each curve becomes a list with one CurveKeys per key; a curve with three keys yields
            // three entries holding time, value and both tangents.
            settings.handleBarCurve = new List<CurveKeys>();
            for (int i = 0; i < leanController.m_HandleBarCurve.keys.Length; i++)
            {
                CurveKeys keys = new CurveKeys();
                keys.time = leanController.m_HandleBarCurve.keys[i].time;
                keys.value = leanController.m_HandleBarCurve.keys[i].value;
                // The curve indexer returns the same key as keys[i], so both forms read the same
                // keyframe here.
                keys.inTanget = leanController.m_HandleBarCurve[i].inTangent;
                keys.outTanget = leanController.m_HandleBarCurve.keys[i].outTangent;
                settings.handleBarCurve.Add(keys);
            }

            settings.inclinationCurve = new List<CurveKeys>();
            for (int i = 0; i < leanController.m_InclinationCurve.keys.Length; i++)
            {
                CurveKeys keys = new CurveKeys();
                keys.time = leanController.m_InclinationCurve.keys[i].time;
                keys.value = leanController.m_InclinationCurve.keys[i].value;
                keys.inTanget = leanController.m_InclinationCurve[i].inTangent;
                keys.outTanget = leanController.m_InclinationCurve.keys[i].outTangent;
                settings.inclinationCurve.Add(keys);
            }

            settings.idleRPM = vp.engine.idleRpm;
            settings.idleRPMTorque = vp.engine.idleRpmTorque;
            settings.peakRPM = vp.engine.peakRpm;
            settings.peakRPMTorque = vp.engine.peakRpmTorque;
            settings.maxRPM = vp.engine.maxRpm;
            settings.frontBrakes = vp.brakes.maxBrakeTorque;
            settings.rearBrakes = vp.brakes.handbrakeTorque;
            settings.gearRatio_1 = vp.gearbox.forwardGearRatios[0];
            settings.gearRatio_2 = vp.gearbox.forwardGearRatios[1];
            settings.gearRatio_3 = vp.gearbox.forwardGearRatios[2];
            settings.gearRatio_4 = vp.gearbox.forwardGearRatios[3];
            settings.gearRatio_5 = vp.gearbox.forwardGearRatios[4];

            // The target folder is created first so CreateText does not fail on a missing
            // directory; CreateText then overwrites any existing file with that name.
            WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));
            System.IO.StreamWriter writter = System.IO.File.CreateText(fileName);
            string json = JsonUtility.ToJson(settings);
            writter.WriteLine(json);
            writter.Close();
        }
    }

    /// <summary>
    /// Serializable key record stored in the settings JSON; JsonUtility uses field names as JSON
    /// keys, so renaming inTanget or outTanget would stop existing files from filling those fields.
    /// </summary>
    [Serializable]
    public class CurveKeys
    {
        public float time;
        public float value;
        public float inTanget;
        public float outTanget;
    }
}
