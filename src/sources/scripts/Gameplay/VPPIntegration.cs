/*
 * Prepares a vehicle driven by Vehicle Physics Pro by destroying listed game objects, disabling
 * listed behaviours and re-layering colliders, either from Start or whenever Apply is called.
 * Apply runs those three steps in a fixed order and ends by notifying the vehicle that its
 * colliders changed. Editor context-menu helpers fill the inspector lists: axle entries are built
 * from child VPWheelCollider objects by matching their names, and the disable and destroy lists
 * gain children whose exact type appears in the private helper lists. OnValidate logs errors when
 * the vehicle is unset or an axle lacks colliders.
 */
using System.Collections.Generic;
using System.Linq;
using VehiclePhysics;
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using Sirenix.OdinInspector;

/// <summary>
/// This script helps to "connect" Vehicle Physics Pro to a rigidbody.
/// VPP has is own physics system to simulate the iteraction between a vehicle and the ground. It means it doesn't need a rigidbody or colliders unless you need them.
/// Maybe you have a rigidbody because you want a easy set up to apply your imported or asset movement system or you want to preserve your movement system.
/// Whatever is the reason, please always remove the required components/gameobjects to make VPP work in order to get performance(1).
/// If, for some reason, you have issues (or you need a component) please check the vehicle connections first in order to avoid double components.
/// 
/// (1) Keep in mind that this integration is just a helper. Always double check the right values.
/// </summary>
public class VPPIntegration : MonoBehaviour
{
    /// <summary>
    /// Start makes Start run Apply once; OnDemand leaves it to a caller or the Apply context menu
    /// item.
    /// </summary>
    public enum WhenToApply { Start, OnDemand }

    [Header("When to apply")]
    [Tooltip("Decide when to apply the necessary integration actions")]
    public WhenToApply whenToApply;

    public VehicleBase vehicle;
    /// <summary>
    /// Reset fills this with the Rigidbody found on the same object.
    /// </summary>
    public Rigidbody cameraTarget;

    [Tooltip("Keep empty to ignore")]
    [Header("Colliders Layer")]
    public ColliderLayerChangerManager layerChanger;

    [Header("List of gameObjects to destroy")]
    public bool destroyGameObjects = true;
    public List<GameObject> gameObjectsToDestroy;

    [Header("List of components to disable")]
    public bool disableComponents = true;
    public List<MonoBehaviour> componentsToDisable;

    [Header("Axle List")]
    public List<AxlePhysicIntegration> axlesIntegrationList;

    /// <summary>
    /// Exact runtime types whose owning game objects HelpFillDestroyList adds; subclasses do not
    /// match because the check compares GetType() values.
    /// </summary>
    private readonly List<Type> destroyHelp = new List<Type>
    {
        typeof(Animator)
    };

    /// <summary>
    /// Exact types HelpFillDisableList adds to componentsToDisable, matched the same way as the
    /// destroy helper list.
    /// </summary>
    private readonly List<Type> disableHelp = new List<Type>
    {
        typeof(VPStandardInput), typeof(VPAudio), typeof(VPPerformanceDisplay)
    };

    void Start()
    {
        if (whenToApply == WhenToApply.Start)
        {
            Apply();
        }
    }

    [ContextMenu("Apply")]
    public void Apply()
    {
        // Unity defers Destroy to the end of the frame, so the listed objects still exist while
        // the later steps run.
        DestroyGameObjects();
        DisableComponents();
        ChangeLayer();
    }

    void DestroyGameObjects()
    {
        if (destroyGameObjects)
        {
            // Each listed object is passed to Destroy; the list itself keeps its entries.
            gameObjectsToDestroy.ForEach(go => Destroy(go));
        }
    }

    void DisableComponents()
    {
        if (disableComponents)
        {
            componentsToDisable.ForEach(component => component.enabled = false);
        }
    }

    void ChangeLayer()
    {
        // The mask is recalculated before the changer applies it to this object and its colliders.
        layerChanger.CalculateLayerMask();
        layerChanger.Apply(gameObject);
        // Runs after re-layering so the vehicle is notified of its colliders in their new state.
        vehicle.NotifyCollidersChanged();
    }

    [ContextMenu("Help Fill")]
    void HelpWheel()
    {
        // The vehicle reference is taken from this same object before the lists are filled.
        vehicle = GetComponent<VehicleBase>();
        HelpFillAxles();
        HelpFillDisableList();
        HelpFillDestroyList();
    }

    [ContextMenu("Help Fill Axles")]
	void HelpFillAxles()
    {
        // The list is rebuilt from scratch so repeated runs do not duplicate axles.
        if (axlesIntegrationList == null)
        {
            axlesIntegrationList = new List<AxlePhysicIntegration>();
        }
        else
        {
            axlesIntegrationList.Clear();
        }
        
        // Inactive children are included.
        VPWheelCollider[] wheelColliders = GetComponentsInChildren<VPWheelCollider>(true);

        // Integer division: five colliders give two axles, indices 0 and 1.
        var axlesLength = wheelColliders.Length / 2;

        for (int i = 0; i < axlesLength; i++)
        {
            AxlePhysicIntegration axle = new AxlePhysicIntegration();
            axle.axleIndex = i;

            // Every axle scans all colliders, so a collider whose name carries an index of
            // axlesLength or higher is never assigned.
            ParseName(axle, wheelColliders);
            axlesIntegrationList.Add(axle);
        }
    }

    void ParseName(AxlePhysicIntegration axle, VPWheelCollider[] wheels)
    {
        // A name such as wheel_1_L matches with group 1 "1" and group 2 "L", so that collider
        // becomes the left wheel of axle 1.
        string re = @"wheel_(\d)+_(L|R)$";
        var regex = new Regex(re, RegexOptions.Singleline | RegexOptions.IgnoreCase);

        foreach (var wheel in wheels)
        {
            var name = WheelName(wheel);
            var match = regex.Match(name);

            if (match.Success)
            {
                int index = int.Parse(match.Groups[1].Value);
                bool left = match.Groups[2].Value.Contains("L");

                // A later match for the same axle and side overwrites an earlier one.
                if (index == axle.axleIndex)
                {
                    if (left)
                        axle.leftWheelCollider = wheel;
                    else
                        axle.rightWheelCollider = wheel;
                }
            }
        }
    }

    string WheelName(VPWheelCollider wheel)
    {
        // Prefers the name of the visual wheel transform, falling back to the collider object's
        // own name.
        return wheel.wheelTransform != null ? wheel.wheelTransform.name : wheel.name;
    }

    /// <summary>
    /// One axle's left and right colliders, or a single collider for a one-wheel axle;
    /// HelpFillAxles sets only the left and right fields.
    /// </summary>
    [Serializable]
    public class AxlePhysicIntegration
    {
        public VPWheelCollider LeftWheelCollider => leftWheelCollider;
        public VPWheelCollider leftWheelCollider;
        public VPWheelCollider RightWheelCollider => rightWheelCollider;
        public VPWheelCollider rightWheelCollider;
        public VPWheelCollider UniqueWheelCollider => uniqueWheelCollider;
        public VPWheelCollider uniqueWheelCollider;
        public int axleIndex = 0;

        /// <summary>
        /// True only when the single collider is set and both sides are empty.
        /// </summary>
        public bool HasUniqueWheel => uniqueWheelCollider != null && leftWheelCollider == null && rightWheelCollider == null;

        /// <summary>
        /// Valid with both sides set, or otherwise with a single collider set; one side alone
        /// fails.
        /// </summary>
        public bool IsValid()
        {
            var isValid = leftWheelCollider != null && rightWheelCollider != null;

            if (isValid) return true;

            return uniqueWheelCollider != null;
        }
    }

    [ContextMenu("Help Fill Disable List")]
    void HelpFillDisableList()
    {
        foreach (var component in GetComponentsInChildren<MonoBehaviour>(true))
        {
            // Exact type comparison, so derived classes are skipped; the list check keeps repeated
            // runs from adding duplicates.
            bool inDisableHelp = disableHelp.Contains(component.GetType());
            bool inList = componentsToDisable.Contains(component);
            if (inDisableHelp && !inList)
            {
                componentsToDisable.Add(component);
            }
        }
    }

    [ContextMenu("Help Fill Destroy List")]
    void HelpFillDestroyList()
    {
        foreach (var component in GetComponentsInChildren<Component>(true))
        {
            bool inDestroyHelp = destroyHelp.Contains(component.GetType());
            // An object with several matching components is still added only once, thanks to this
            // check.
            bool inList = gameObjectsToDestroy.Contains(component.gameObject);
            if (inDestroyHelp && !inList)
            {
                gameObjectsToDestroy.Add(component.gameObject);
            }
        }
    }

    void OnValidate()
    {
        // Returns early, so axles are not validated until a vehicle is assigned.
        if (vehicle == null)
        {
            Debug.LogError($"Vehicle reference is empty in: {GetType().Name}", gameObject);
            return;
        }

        ValidateAxles();
    }

    void Reset()
    {
        // Runs when the component is added or reset in the editor, setting the default layer name
        // the changer will use.
        layerChanger.defaultLayer = "P_UserVehicle";
        cameraTarget = GetComponent<Rigidbody>();
    }

    void ValidateAxles()
    {
        // An empty list logs an error, and the All check below then passes because it has no items
        // to test.
        var count = axlesIntegrationList.Count;
        if (count == 0)
        {
            Debug.LogError($"Axle list is empty. Please check: {GetType().Name}", gameObject);
        }

        var valid = axlesIntegrationList.All(axle => axle.IsValid());
        if (!valid)
        {
            Debug.LogError($"There is some VPCollider empty in an axle. Please check: {GetType().Name}", gameObject);
        }
    }
}
