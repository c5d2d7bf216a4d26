/*
 * Tells other clients whether the rotating lights are playing. The authority polls the Animator's
 * state and sends only changes through Command then ClientRpc; receivers set the "Rotate" bool.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RotaryLightsAnimationSync : NetAuthorityBehaviour
{
	[SerializeField] private SelectionRotatingLightContainerDescriptor _rotaryLights;
	private Animator _animator;

	private bool currentData;
	private bool data;

	protected override bool ShouldAddBehaviour()
	{
		return ObjectUtil.IsNotNull(GetComponent<SelectionRotatingLightContainerDescriptor>());
	}

	protected override void AddBehaviourToGameObject()
	{
		_rotaryLights = GetComponent<SelectionRotatingLightContainerDescriptor>();
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 8;
	}

	protected override void NetStart()
	{
		_animator = _rotaryLights.gameObject.GetComponent<Animator>();
		// Starting from false means lights that already rotate at start are sent on the first
		// update.
		data = false;
		currentData = data;
	}

	protected override void NetUpdate()
	{

		currentData = CurrentStatus();
		if (currentData == data)
			return;

		data = currentData;
		CmdSendParent(data);
	}

	private bool CurrentStatus()
	{
		if (ObjectUtil.IsNull(_animator))
			return false;

		// True only while the layer named "RotateLights" is in the state of the same name. A
		// missing Animator reads as not rotating.
		return _animator.GetCurrentAnimatorStateInfo(_animator.GetLayerIndex("RotateLights")).IsName("RotateLights");
	}


	[Command(channel = NetworkChannels.Important)]
	private void CmdSendParent(bool animValue)
	{
		RpcReceiveParent(animValue);
	}

	[ClientRpc(channel = NetworkChannels.Important)]
	private void RpcReceiveParent(bool animValue)
	{
		if (hasAuthority)
		{
			return;
		}

		SetLocalAnimator(animValue);
	}

	/// <summary>
	/// Subclasses may override how the received value is applied; a missing Animator makes this do
	/// nothing.
	/// </summary>
	protected virtual void SetLocalAnimator(bool animValue)
	{
		if (ObjectUtil.IsNull(_animator))
			return;

		_animator.logWarnings = false;
		_animator.SetBool("Rotate", animValue);
	}
}
