/*
 * Debug panel for tuning force-feedback sensor parameters live. Once the vehicle service reports
 * the vehicle ready, it takes the sensor controller and reads its private accelerometer,
 * self-alignment, vibration and rotation objects by reflection. The Draw methods then write slider
 * values straight back into those objects, so they need an IMGUI pass and a ready vehicle. A debug
 * input button toggles draw.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using UnityEngine.Assertions;
using TellaDor.Services;

public class ForceFeedbackGUIFineTune : MonoBehaviour
{
  [Inject]
  private IInputService inputService;

  private IVehicleService vehicleService;

  /// <summary>
  /// This is looked up on this object first and then on its parents; the assertion in Start fails
  /// if neither has one.
  /// </summary>
  private ForcefeedbackHardwareConnection hardwareConnection;

  private SensorController sensorController;

  private Accelerometer accelerometer;

  private SelftAlignmentTorque selftAlignmentTorque;

  private VehicleDynamics.Sensor.Vibration vibration;

  private VehicleDynamics.Sensor.Rotation rotation;

  /// <summary>
  /// Update flips this on every press of the debug button.
  /// </summary>
  public bool draw = false;

  public bool drawAcceleration = true;

  public bool drawSelfAlignment = true;

  public bool drawVibration = true;

  public bool drawRotation = true;
    
  public Rect screenRect = new Rect(100f, 300f, 850f, 500f);

  public GUIStyle titleStyle;

  public GUIStyle controlStyle;

  private void Start()
  {
    hardwareConnection = GetComponent<ForcefeedbackHardwareConnection>();
    if(hardwareConnection == null)
      hardwareConnection = GetComponentInParent<ForcefeedbackHardwareConnection>();
    
    Assert.IsNotNull(hardwareConnection);
  }

  private void Update()
  {
    // GetButtonDown reports only the press frame, so holding the button toggles once.
    if(inputService.GetButtonDown((int)DebugControl.ForceFeedbackGUITuning))
    {
      draw = !draw;
    }
  }

  private void DrawSelfAlignmentParams()
  {
    GUILayout.Label("SelfAlignment", titleStyle);
    drawSelfAlignment = GUILayout.Toggle(drawSelfAlignment, "Show");
    
    // Hiding the section skips the sliders as well, so hidden values cannot change.
    if(!drawSelfAlignment)
      return;
    
    selftAlignmentTorque.logicalTireWidth = DrawValue("Logical Tire Width", selftAlignmentTorque.logicalTireWidth, 0.0f, 3.0f);
    selftAlignmentTorque.weightIntensity = DrawValue("Weight Intensity", selftAlignmentTorque.weightIntensity, 0.0f, 2.0f);
    selftAlignmentTorque.nonLinearBias = DrawValue("Non Linear Bias", selftAlignmentTorque.nonLinearBias, 0.0f, 1.0f);
    selftAlignmentTorque.forceIntensity = DrawValue("Force Intensity", selftAlignmentTorque.forceIntensity, 0.0f, 3.0f);

    // F2 shows two decimals.
    GUILayout.TextArea("SelfAligment Raw: " + selftAlignmentTorque.rawSelfAlignment.ToString("F2"));
    GUILayout.TextArea("SelfAligment Normalized: " + selftAlignmentTorque.normalizedSelfAlignment.ToString("F2"));
  }

  private void DrawAccelerationParams()
  {
    GUILayout.Label("Acceleration", titleStyle);
    drawAcceleration = GUILayout.Toggle(drawAcceleration, "Show");

    if(!drawAcceleration)
      return;

    accelerometer.doFilterNoise = GUILayout.Toggle(accelerometer.doFilterNoise, "Filter Noise");
    // The smoothing and deadzone controls appear only while noise filtering is on.
    if(accelerometer.doFilterNoise)
    {
      accelerometer.noiseFilter.smoothingFactor = DrawValueWithButtons("Smoothing Factor", accelerometer.noiseFilter.smoothingFactor, 0.0f, 1.0f, 0.01f);
      accelerometer.noiseFilter.trendSmoothingFactor = DrawValueWithButtons("Trend Smoothing Factor", accelerometer.noiseFilter.trendSmoothingFactor, 0.0f, 1.0f, 0.01f);
      // f4 is used because deadzone steps of 0.001 would show as 0.00 at two decimals.
      accelerometer.deadzoneThreshold = DrawValueWithButtons("Deadzone threshold", accelerometer.deadzoneThreshold, 0.0f, 0.1f, 0.001f, "f4");
    }

    Vector3 acc = sensorController.AccelerationRaw; 
    // The label is left-padded to 24 characters, and each axis is right-aligned in 9 with four
    // decimals.
    string txt = string.Format("{0,-24}: {1,9:F4}, {2,9:F4}, {3,9:F4}", "Acceleration Raw", acc.x, acc.y, acc.z);
    GUILayout.TextArea(txt);

    acc = sensorController.AccelerationNormalized; 
    txt = string.Format("{0,-24}: {1,9:F4}, {2,9:F4}, {3,9:F4}", "Acceleration Normalized", acc.x, acc.y, acc.z);
    GUILayout.TextArea(txt);
  }

  private void DrawVibration()
  {
    GUILayout.Label("Vibration", titleStyle);
    drawVibration = GUILayout.Toggle(drawVibration, "Show");

    if(!drawVibration)
      return;
  
    // Ground is selected when normalized ground vibration exceeds the boundary. The comparison
    // runs before the boundary slider, so it uses this call's value from before any drag.
    bool grunding = sensorController.GroundVibrationNormalized > hardwareConnection.groundVibrationMinBoundary;
    
    var vibrationType = grunding ? "Ground" : "Engine";

    hardwareConnection.groundVibrationMinBoundary = DrawValue("Ground Vibration Min Boundary", hardwareConnection.groundVibrationMinBoundary, 0.0f, 1.0f);
    GUILayout.TextArea("Selected: " + vibrationType);

    // The selected source is drawn green and the other white.
    GUI.color = grunding ? Color.white : Color.green;
    vibration.engineVibration.intesityModifier = DrawValue("Engine Vibration Intensity Modifier", vibration.engineVibration.intesityModifier, 0.0f, 2.0f);
    vibration.engineVibration.intesityNonLinearBias = DrawValue("Engine Vibration Bias Lerp", vibration.engineVibration.intesityNonLinearBias, 0.0f, 1.0f);
    GUILayout.TextArea("Engine Vibration Raw: " + sensorController.EngineVibrationRaw.ToString("f2"));
    GUILayout.TextArea("Engine Vibration Normalized: " + sensorController.EngineVibrationNormalized.ToString("f2"));

    GUI.color = grunding ? Color.green : Color.white;
    vibration.groundVibration.intensityModifier = DrawValue("Ground Vibration Intensity Modifier", vibration.groundVibration.intensityModifier, 0.0f, 2.0f);
    vibration.groundVibration.intesityNonLinearBias = DrawValue("Ground Vibration Bias Lerp", vibration.groundVibration.intesityNonLinearBias, 0.0f, 1.0f);
    GUILayout.TextArea("Ground Vibration Normalized " + sensorController.GroundVibrationNormalized.ToString("f2"));
    // Restores the colour to the control style's text colour for whatever is drawn next.
    GUI.color = controlStyle.normal.textColor;
  }

  private void DrawRotation()
  {
    GUILayout.Label("Rotation", titleStyle);
    drawRotation = GUILayout.Toggle(drawRotation, "Show");

    if(!drawRotation)
      return;

    // Components are edited on locals and written back below, which is required if these are value
    // types such as Vector3.
    var angles = rotation.maxAngles;
    var biases = rotation.nonLinearBias;
    angles.x = DrawValue("Max Angles X", angles.x, 0.0f, 30.0f);
    angles.y = DrawValue("Max Angles Y", angles.y, 0.0f, 180.0f);
    angles.z = DrawValue("Max Angles Z", angles.z, 0.0f, 30.0f);

    biases.x = DrawValue("Bias X", biases.x, 0.0f, 1.0f);
    biases.y = DrawValue("Bias Y", biases.y, 0.0f, 1.0f);
    biases.z = DrawValue("Bias Z", biases.z, 0.0f, 1.0f);
    
    rotation.maxAngles = angles;
    rotation.nonLinearBias = biases;
    GUILayout.TextArea("Rotation Raw: " + sensorController.RotationRaw);
    GUILayout.TextArea("Rotation Normalized: " + sensorController.RotationNormalized);
  }

  /// <summary>
  /// Shows a label with the current value and a slider limited to min..max, then returns the new
  /// value. The caller must assign the result, or the edit is lost.
  /// </summary>
  private float DrawValue(string fieldName, float value, float min, float max)
  {
    GUILayout.BeginHorizontal();
    GUILayout.Label(fieldName + " : " + value.ToString("F2"), controlStyle);
    value = GUILayout.HorizontalSlider(value, min, max);
    GUILayout.EndHorizontal();

    return value;
  }

  /// <summary>
  /// Adds -/+ buttons that step by inc and clamp to the range. For example, "+" on 0.995 with an
  /// inc of 0.01 gives min(1, 1.005) = 1.
  /// </summary>
  private float DrawValueWithButtons(string fieldName, float value, float min, float max, float inc, string format = "F2")
  {
    GUILayout.BeginHorizontal();
    GUILayout.Label(fieldName + " : " + value.ToString(format), controlStyle);
    value = GUILayout.HorizontalSlider(value, min, max);
    if( GUILayout.Button("-"))
    {
      value = Mathf.Max(min, value - inc);
    }
    if( GUILayout.Button("+"))
    {
      value = Mathf.Min(max, value + inc);
    }
    GUILayout.EndHorizontal();

    return value;
  }

  /// <summary>
  /// Zenject calls this injection method, which stores the service and subscribes OnVehicleReady.
  /// </summary>
  [Inject]
  private void Init(IVehicleService vehicleService)
  {
    this.vehicleService = vehicleService;
    vehicleService.SubscribeVehicleReady(OnVehicleReady);
  }

  private void OnVehicleReady()
  {

    // The cast to the concrete SensorController is needed because the private fields are read from
    // that type; another ISensorController implementation would make the cast throw.
    sensorController = (SensorController)vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
    // The field names must match SensorController's private fields exactly, or the Draw methods
    // will dereference missing objects.
    accelerometer = ReflectionUtils.GetPrivateField<Accelerometer>("accelerometer", sensorController, false);
    selftAlignmentTorque = ReflectionUtils.GetPrivateField<SelftAlignmentTorque>("selftAlignmentTorque", sensorController, false);
    vibration = ReflectionUtils.GetPrivateField<VehicleDynamics.Sensor.Vibration>("vibration", sensorController, false);
    rotation = ReflectionUtils.GetPrivateField<VehicleDynamics.Sensor.Rotation>("rotation", sensorController, false);
  }
}
