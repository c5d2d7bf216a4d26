/*
 * Editor-authored asset that holds HUD settings for a vehicle: two integers, two bounds flags for
 * the gasoline and heat angles, and references to dashboard, VR dashboard, instructor, telemetry
 * and extra panel objects. The properties have getters only, so code reading the asset cannot
 * change the values set in the editor.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class HUDVehicleData : ScriptableObject {

	[SerializeField] int _multiplier;
	[SerializeField] bool _keepGasolineAngleInBounds;
	[SerializeField] bool _keepHeatAngleInBounds;
	[SerializeField] GameObject _vehicleDashboard;
	[SerializeField] GameObject _instructorEventsPanel;
	[SerializeField] GameObject _telemetryPanel;
	[SerializeField] int _steeringWheel;
	[SerializeField] GameObject _pivotDashboardVR;
	[SerializeField] GameObject _vehicleDashboardVR;
	[SerializeField] GameObject _additionalIGPanel;

	public int multiplier { get { return _multiplier; } }
	public bool keepGasolineAngleInBounds { get { return _keepGasolineAngleInBounds; } }
	public bool keepHeatAngleInBounds { get { return _keepHeatAngleInBounds; } }
	public GameObject vehicleDashboard { get { return _vehicleDashboard; } }
	public GameObject instructorEventsPanel { get { return _instructorEventsPanel; } }
	public GameObject telemetryPanel { get { return _telemetryPanel; } }
	public int steeringWheel { get { return _steeringWheel; } }
	public GameObject pivotDashboardVR { get { return _pivotDashboardVR; } }
	public GameObject vehicleDashboardVR { get { return _vehicleDashboardVR; } }
	public GameObject AdditionalIGPanel{ get { return _additionalIGPanel; } }
}
