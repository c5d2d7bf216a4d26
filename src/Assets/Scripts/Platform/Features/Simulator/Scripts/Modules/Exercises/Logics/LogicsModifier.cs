/*
 * Asset that holds per-configuration driving-rule flags: required lights, forbidden high beams,
 * cautious-driving infractions, bad weather, fog lights and wipers. It also holds an id and a
 * path. All values are set in the inspector and exposed only through read-only properties, with no
 * logic of their own.
 */
using UnityEngine;

namespace TellaDor.Services.Infraction
{
public class LogicsModifier : ScriptableObject
{	
	[SerializeField]
	private string _path = "Assets/contents/common/SMKSim_Common/logics";

	[SerializeField]
	private string _configurationId;

	public string ConfigurationId
	{
		get { return _configurationId; }
	}

	public string Path
	{
		get { return _path; }
	}

    [Tooltip("Define si en esta configuracion el usuario debe activar las luces del vehiculo")]
    [SerializeField]
	private bool _carLightsRequired;
	[Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente")]
	[SerializeField]
	private bool _cautiousDriving;
	[SerializeField]
	[Tooltip("Define si esta configuracion se considera meteorologia adversa")]
	private bool _badWeather;

	[Tooltip("Define si en esta configuracion el usuario tiene prohibido poner las luces de carretera")]
	[SerializeField]
	private bool _beamLightsForbidden;

	[SerializeField]
	[Tooltip("Define si en esta configuracion el usuario debe activar las luces antiniebla")]
	private bool _antifogLightsRequired;

	[SerializeField]
	[Tooltip("Define si en esta configuracion el usuario debe activar las luces antiniebla")]
	private bool _wipersRequired;

	/// <summary>
	/// Getter only; changing a rule means editing the asset.
	/// </summary>
	public bool CarLightsRequired
	{
		get { return _carLightsRequired; }
	}

	public bool BeamLightsForbidden
	{
		get { return _beamLightsForbidden; }
	}

	public bool CautiousDriving
	{
		get { return _cautiousDriving; }
	}

	public bool BadWeather
	{
		get { return _badWeather; }
	}

	public bool AntifogLightsRequired
	{
		get { return _antifogLightsRequired; }
	}

	public bool WipersRequired
	{
		get { return _wipersRequired; }
	}
}
}
