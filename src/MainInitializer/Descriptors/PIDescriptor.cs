/*
 * Sets the inherited condition to a check that passes only in instructor mode with a configured
 * billboard other than NONE, then runs the base Apply; a null configuration counts as having a
 * billboard.
 */
using System;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class PIDescriptor : OptionalGameObjectsDescriptor
{
    [Inject]
    private ISimulatorModes simMode;
    [Inject]
    private IConfiguration _configuration;

    public override void Apply()
    {
        
        condition = IsPi;
        
        base.Apply();
    }

    private bool IsPi()
    {
        return simMode.IsInstructorMode() && IsInstructorWithBillboard();
    }

    private bool IsInstructorWithBillboard()
    {
        if (ObjectUtil.IsNotNull(_configuration))
            return !_configuration.GetStrValue("Product_InstVehicle_Billboard").Equals("NONE");

        return true;
    }
}
