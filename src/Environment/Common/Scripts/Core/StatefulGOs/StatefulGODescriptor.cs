/*
 * Records a GameObject's starting pose on Awake so Respawn can put it back. If the object itself
 * has a Rigidbody, one GOState holds its world pose; otherwise one GOState per direct child holds
 * that child's local pose, its Rigidbody and any FixedJoint settings. Respawn must follow Awake
 * and indexes goStates by child order, so the children must keep the count and order they had at
 * Awake.
 */
using UnityEngine;

/*
* @file: StatefulGODescriptor.cs
* @brief: Allows us to save the states of our GameObjects to respawn them.
* @dependencies: To be used with StatefulGos service.
*/
public partial class StatefulGODescriptor : MonoBehaviour
{
    private void Awake()
    {
        m_initialPosition = transform.position;

        m_initialRotation = transform.rotation;

        var rgdBody = GetComponent<Rigidbody>();

        if (rgdBody != null)
        {
            goStates = new GOState[1];

            var goState = new GOState
            {
                ownRigidbody = rgdBody,
                composedGO = false,
                position = m_initialPosition,
                rotarion = m_initialRotation,
            };

            goStates[0] = goState;
        }
        else
        {
            // Children without a Rigidbody still get an entry, with a null ownRigidbody, so
            // indices stay aligned with GetChild.
            goStates = new GOState[transform.childCount];

            for (var i = 0; i < transform.childCount; i++)
            {
                var goChild = transform.GetChild(i);

                var goState = new GOState {ownRigidbody = goChild.GetComponent<Rigidbody>()};
                goState.position        = goChild.localPosition;
                goState.rotarion        = goChild.localRotation;

                // Joint settings are captured because a FixedJoint that breaks is removed from its
                // object; Respawn re-adds one when hasJoint is true.
                var fixedJoint = goChild.GetComponent<FixedJoint>();
                if (fixedJoint != null)
                {                    
                    goState.hasJoint      = true;
                    goState.connectedBody = fixedJoint.connectedBody;
                    goState.breakforce    = fixedJoint.breakForce;
                }
                goStates[i] = goState;
            }
        }
    }

    private void OnDestroy()
    {
        goStates = null;
    }

    public void Respawn()
    {
        // The root is reset first in both branches; in the single-body branch the stored state
        // holds the same pose, so the later assignment repeats it.
        transform.position = m_initialPosition;
        transform.rotation = m_initialRotation;
        
        var rgdBody = GetComponent<Rigidbody>();
        if (rgdBody != null)
        {
            // Deactivating and going kinematic while teleporting keeps physics from acting on the
            // move; velocity is zeroed and the body slept before it is re-enabled, so it starts at
            // rest.
            gameObject.SetActive(false);
            
            rgdBody.isKinematic = true;
                    
            var goState             = goStates[0];
            transform.position = goState.position;
            transform.rotation = goState.rotarion;
            
            rgdBody.velocity = Vector3.zero;
            rgdBody.Sleep();
            rgdBody.isKinematic = false;
            gameObject.SetActive(true);
        }
        else
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var goChild = transform.GetChild(i);
                var goState = goStates[i];
                goChild.gameObject.SetActive(false);

                var rgdBodyAux = goChild.GetComponent<Rigidbody>();

                if (rgdBodyAux != null)
                    rgdBodyAux.isKinematic = true;

                goChild.localPosition = goState.position;
                goChild.localRotation = goState.rotarion;

                if (goState.hasJoint)
                {
                    var fixedJoint = goChild.gameObject.GetComponent<FixedJoint>();
                    // Reuses a surviving joint or adds a fresh one, then restores its connected
                    // body and break force.
                    if (fixedJoint == null)
                        fixedJoint = goChild.gameObject.AddComponent<FixedJoint>();
                    fixedJoint.connectedBody = goState.connectedBody;
                    fixedJoint.breakForce    = goState.breakforce;
                }

                if (rgdBodyAux != null)
                {
                    rgdBodyAux.velocity = Vector3.zero;
                    rgdBodyAux.Sleep();
                    rgdBodyAux.isKinematic = false;
                }
                goChild.gameObject.SetActive(true);
            }
        }
    }
}
