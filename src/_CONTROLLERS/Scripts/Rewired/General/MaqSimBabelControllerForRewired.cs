/*
 * Extends the machinery mapping with sideshift, stabilizer, mode, light and lever buttons and a
 * hand accelerator axis. It also adds two small-stick axes built from the stabilizer buttons. Its
 * empty SetRetarder override means the inherited pass no longer writes any Retarder button, and
 * the gear-related empty overrides repeat the parent's.
 */
using UnityEngine;

public class MaqSimBabelControllerForRewired : MachinarySimBabelControllerForRewired
{
    /// <summary>
    /// Runs the whole machinery pass first, then adds these elements.
    /// </summary>
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        //Buttons
        SetButton("SideshiftMQLeft", BabelSignal.SideshiftLeft);
        SetButton("SideshiftMQRight", BabelSignal.SideshiftRight);
        
        // SetSmallSticks also reads the stabilizer signals, so each one appears both as a button
        // and as part of an axis.
        SetButton("StabilizerLeftUp", BabelSignal.StabilizerLeftUp);
        SetButton("StabilizerLeftDown", BabelSignal.StabilizerLeftDown);
        SetButton("StabilizerRightUp", BabelSignal.StabilizerRightUp);
        SetButton("StabilizerRightDown", BabelSignal.StabilizerRightDown);

        SetButton("BackhoeMode", BabelSignal.BackhoeMode);
        SetButton("WorkLights", BabelSignal.WorkLights);
        SetButton("RabbitTurtleMode", BabelSignal.RabbitTurtleMode);
        SetButton("BucketLocked", BabelSignal.BucketLocked);
        SetButton("SnowplowRotaryLights", BabelSignal.MQRotaryLights);

        //Axis
        rewiredController.SetAxisValue("HandAccelerator", BabelInput.GetAxisValue(BabelSignal.HandAccelerator));

        SetSmallSticks();

        SetButton("LeftStickLeftButton", BabelSignal.LeftStickLeftButton);
        SetButton("LeftStickRightButton", BabelSignal.LeftStickRightButton);
        SetButton("LeftStickBackButton", BabelSignal.LeftStickBackButton);

    }

    private void SetSmallSticks()
    {
        // Down maps to -1 and Up to +1; with both pressed the axis is +1.
        SetSmallStick("Left Small Stick X", BabelSignal.StabilizerLeftDown, BabelSignal.StabilizerLeftUp);
        SetSmallStick("Right Small Stick X", BabelSignal.StabilizerRightDown, BabelSignal.StabilizerRightUp);
    }
    private void SetSmallStick(string axisName, BabelSignal negativeButton, BabelSignal positiveButton)
    {
        float axisValue = TransformTwoButtonsToOneAxis(negativeButton, positiveButton);
        rewiredController.SetAxisValue(axisName, axisValue);
    }

    protected override void SetRetarder()
    {
        //en este maquinaria no usamos los retarders
    }

    protected override void RemapGearAxisToButtons()
    {
        //el modo maquina no usa el eje gear    
    }

    protected override void SetAutomaticMode()
    {
    }

    protected override void SetSecuencialGears()
    {
    }
}
