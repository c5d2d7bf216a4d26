/*
 * Editor-authored asset that lists which configuration options the HUD offers for a vehicle: load
 * limits and load types, driver aids, weather and terrain readings, ABS, ASR, ESP, inclinometer
 * and accessibility adaptation, plus the vehicle type. Every flag starts as false, so an option
 * that was never ticked in the editor reads as absent. All properties are getter-only.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using TellaDor.HUD;

public class HUDConfigurationParametersData : ScriptableObject {

	[SerializeField] bool _allowableLoad = false;
	[SerializeField] bool _allowableLoadType = false;
	/// <summary>
	/// Read through AllowableLoadTypeList. Nothing in this class ties its contents to the
	/// _allowableLoadType flag; any such check is left to the readers.
	/// </summary>
	[SerializeField] List<LoadTypeId> _allowableLoadTypeList;
	[SerializeField] bool _allowableLoadViscosity = false;
	[SerializeField] bool _speedLimiterOnBoard = false;
	[SerializeField] bool _cruiseSpeedOnBoard = false;
	[SerializeField] bool _blindSpotOnBoard = false;
	[SerializeField] bool _parkingSensorOnBoard = false;
	[SerializeField] bool _snowThickness = false;
	[SerializeField] bool _availableChains = false;
	/// <summary>
	/// The only non-boolean, non-list setting. It has no initializer, so it holds the enum's
	/// default value until set in the editor.
	/// </summary>
	[SerializeField] UserVehicleType _userVehicleType;
	[SerializeField] bool _allowableLoadLevel = false;
	[SerializeField] bool _windDirection = false;
	[SerializeField] bool _windIntensity = false;
	[SerializeField] bool _aBS = false;
	[SerializeField] bool _aSR = false;
	[SerializeField] bool _eSP = false;
	[SerializeField] bool _inclinometer = false;
	[SerializeField] bool _isAdaptedForHandicapped = false;
	
	public bool AllowableLoad { get { return _allowableLoad; } }
	public bool AllowableLoadType { get { return _allowableLoadType; } }
	/// <summary>
	/// Returns the serialized list itself, so a caller that adds or removes items changes the
	/// asset's list.
	/// </summary>
	public List<LoadTypeId> AllowableLoadTypeList { get { return _allowableLoadTypeList; } }
	public bool AllowableLoadViscosity { get { return _allowableLoadViscosity; } }
	public bool SpeedLimiterOnBoard { get { return _speedLimiterOnBoard;} }
	public bool CruiseSpeedOnBoard  { get { return _cruiseSpeedOnBoard; } }
	public bool BlindSpotOnBoard { get { return _blindSpotOnBoard; } }
	public bool ParkingSensorOnBoard { get {return _parkingSensorOnBoard; } }
	public bool SnowThickness { get { return _snowThickness; } }
	public bool AvailableChains { get { return _availableChains; }  }
	public UserVehicleType UserVehicleType { get { return _userVehicleType; }  }
	public bool AllowableLoadLevel { get { return _allowableLoadLevel; }  }
	public bool WindDirection { get { return _windDirection; }  }
	public bool WindIntensity { get { return _windIntensity; }  }
	public bool ABS { get { return _aBS; }  }
	public bool ASR { get { return _aSR; }  }
	public bool ESP { get { return _eSP; }  }
	public bool Inclinometer { get { return _inclinometer; }  }
	public bool IsAdaptedForHandicapped {  get { return _isAdaptedForHandicapped; }  }
}
