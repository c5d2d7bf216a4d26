/*
 * At Start, connects the pivot's joint to the cameraTarget body of the parent VPPIntegration,
 * after Awake has cached the descriptor.
 */
using UnityEngine;

public class CameraPivotHandler : MonoBehaviour
{
    CameraPivotDescritor cameraPivotDescritor;

    void Awake()
    {
        cameraPivotDescritor = GetComponent<CameraPivotDescritor>();
    }

    void Start()
    {
        ResolveRigibdobyAtJoint();
    }

    public void ResolveRigibdobyAtJoint()
    {
        VPPIntegration vehicle = GetComponentInParent<VPPIntegration>();
        cameraPivotDescritor.joint.connectedBody = vehicle.cameraTarget;
    }
}
