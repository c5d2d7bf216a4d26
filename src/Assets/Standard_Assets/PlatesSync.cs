/*
 * Sends the first plate pivot's ObjectPositionY from the authority to the other clients. On a
 * receiver's first call, the RPC builds plate objects and, if random positioning is on, applies
 * the value once. The authority returns early in the RPC, so its _initialized stays false and it
 * keeps broadcasting every update.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlatesSync : NetAuthorityBehaviour
{
    private bool _initialized;

    public PlateDescriptor _descriptor;

    private bool _firstFrame = true;

    public PlateCreator _creator;

    protected override void NetUpdate()
    {
        if (_initialized)
            return;
        
        if (ObjectUtil.IsNotNull(_descriptor))
            CmdBroadcast(_descriptor.TransformPivots[0].ObjectPositionY);
    }

    [Command(channel = NetworkChannels.Animation)]
    private void CmdBroadcast(int currentColor)
    {
        Rpc(currentColor);
    }

    [ClientRpc(channel = NetworkChannels.Animation)]
    private void Rpc(int value)
    {
        if (_initialized || hasAuthority)
        {
            return;
        }

        if (_firstFrame)
        {
            // Receivers build their own PlateCreator from this object on the first call, creating
            // objects in Instructor mode.
            _creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(gameObject);
            _creator.CreateGOs(TellaDor.SimulatorModes.Mode.Instructor);
        }

        _creator.Descriptor.TransformPivots[0].ObjectPositionY = value;

        if (!_firstFrame)
        {
            if (_creator.Descriptor.TransformPivots[0].ObjectPositionY == value)
            {
                return;
            }
        }

        // With random positioning off, only the first pivot gets the value. _initialized stays
        // false, so later calls reach the return at 226.
        if (!_creator.Descriptor.TransformPivots[0].RandomPositionEnable)
        {
            _firstFrame = false;
            return;
        }

        // Every pivot gets the same value before SetSettings applies them. Setting _initialized
        // afterwards makes all later RPCs return at the top.
        foreach (var pivot in _creator.Descriptor.TransformPivots)
        {
            pivot.ObjectPositionY = value;
        }

        _creator.SetSettings();

        _firstFrame = false;
        _initialized = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        var desc = GetComponent<PlateDescriptor>();
        return ObjectUtil.IsNotNull(desc);
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponent<PlateDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void OnDestroy()
    {
    }


}
