/*
 * While a collider stays inside this trigger, checks whether that collider's attached rigidbody
 * carries a VPVehicleController. If it does, sets the reverb auxiliary send picked by type to full
 * level on the main vehicle's model.
 */
using TellaDor.Services.Audio;
using TellaDor.Services.Audio.Managers;
using UnityEngine;
using Zenject;

public class OnTriggerChangeReverb : BaseAudioManager
{
    [SerializeField] T_Reverb type; 
    [Inject] VehicleDynamics.IVehicleService vehicleService;

    void OnTriggerStay(Collider i_other)
    {
        if (ObjectUtil.IsNull(vehicleService)) return;
        // The send goes to the main vehicle's model whichever vehicle is in the trigger. It is
        // applied again on each physics step while the vehicle stays inside, and a type other than
        // Container or Room sets nothing.
        if (ObjectUtil.IsNotNull(i_other.attachedRigidbody.GetComponent<VehiclePhysics.VPVehicleController>()))
            switch (type)
            {
                case T_Reverb.Container:
                    SetAuxiliarySend(AudioConstants.AuxiliarySends.Reverb_Container, 1.0f, vehicleService.MainVehicle.Model3D);
                    break;
                case T_Reverb.Room:
                    SetAuxiliarySend(AudioConstants.AuxiliarySends.Reverb_Room, 1.0f, vehicleService.MainVehicle.Model3D);
                    break;
            }
    }
}
