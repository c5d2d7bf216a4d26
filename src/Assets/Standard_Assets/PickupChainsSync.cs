/*
 * Mirrors the Chains component's on/off flag. The authority polls EnabledChains and calls the
 * Command only when the value changed since the last send.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupChainsSync : NetAuthorityBehaviour
{

	[SerializeField]
	private Chains chains;
	private bool data;
	private bool currentData;

	protected override void NetStart()
	{
		// Seeding with the current state means the starting value is not broadcast, only later
		// changes.
		data = CurrentStatus();
		currentData = data;
	}

	private bool CurrentStatus()
	{
		return chains.EnabledChains;
	}

	protected override void NetUpdate()
	{

		currentData = CurrentStatus();
		if (data == currentData)
			return;

		data = currentData;
		CmdSend(currentData);
	}

	protected override bool ShouldAddBehaviour()
	{
		return ObjectUtil.IsNotNull(GetComponent<Chains>());
	}
		
	[Command(channel = NetworkChannels.Important)]
	void CmdSend(bool state)
	{
		RpcUpdate(state);
	}

	/// <summary>
	/// There is no hasAuthority check here, so the sender applies the state too.
	/// </summary>
	[ClientRpc(channel = NetworkChannels.Important)]
	void RpcUpdate(bool state)
	{

		// Indices 0 and 1 require at least two visuals on each side.
		chains.GetVisualLeft[0].enabled = state;
		chains.GetVisualLeft[1].enabled = state;
		chains.GetVisualRight[0].enabled = state;
		chains.GetVisualRight[1].enabled = state;

		chains.EnabledChains = state;
		
	}

	protected override void AddBehaviourToGameObject()
	{

		chains = GetComponent<Chains>();

	}

	protected override void DefaultConfiguration()
	{
		sendRate = 1;
	}
}
