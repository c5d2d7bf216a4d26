/*
 * Blinks a traffic vehicle's emergency lights by toggling the "_Emergency" shader value on the
 * chassis renderer, which it takes from JALTALORTrafficVehicleGraphicsDescriptor on enable; the
 * loop starts only when that descriptor is present.
 */
using System.Collections;
using UnityEngine;

public class EmergencyCarLightsController : MonoBehaviour
{
	#region Attributes

	[SerializeField] 
	private float _blinkingTime = 0.4f;

	private bool _enabled = false;

	private Renderer _carRenderer;

	private JALTALORTrafficVehicleGraphicsDescriptor _simpleCar;

	private MaterialPropertyBlock _block;

	#endregion

	#region Methods

	public void OnEnable()
	{
		_simpleCar = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
		if (_simpleCar != null)
		{
			_carRenderer = _simpleCar.ChasisRenderer;
			_block = new MaterialPropertyBlock();
			StartCoroutine(EmergencyLights());
		}
	}

	public void OnDestroy()
	{
		if (_block != null)
			_block.Clear();
		_block = null;
		StopAllCoroutines();
	}

	IEnumerator EmergencyLights()
	{
		while (true)
		{
			_enabled = !_enabled;

			if (_carRenderer != null)
			{
				// Reading the block first keeps the other per-renderer values already set on it.
				_carRenderer.GetPropertyBlock(_block);

				_block.SetFloat("_Emergency", _enabled ? 8f : 0f);

				_carRenderer.SetPropertyBlock(_block);
			}

			// With the default 0.4 s, one on-off cycle takes 0.8 s.
			yield return new WaitForSeconds(_blinkingTime);
		}
	}

	#endregion
}
