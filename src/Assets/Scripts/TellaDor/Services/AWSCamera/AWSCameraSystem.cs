using System.Linq;
using TellaDor.Services.AWSCamera;
using UnityEngine;

// The project's camera system: creates logic cameras through the bound factory and moves them to a pivot, a
// behaviour or a render setting; ApplyUsing switches a camera already on a pivot to another setting and
// to the behaviour data of the given kind, aimed at the target.
namespace TellaDor.Services
{
    public interface IAWSCameraSystem
    {
        ILogicCamera CreateCamera(LogicCameraSetting setting, CamParams camParams);
        void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type);
        void ChangeBehaviour(ILogicCamera camera, ICameraBehaviourData behaviourData);
        void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting);
        void ApplyUsing(ILogicCamera camera, Pivot pivot, CAMERA_BEHAVIOUR behaviour, GameObject target, LogicCameraSetting setting);
    }

    public class AWSCameraSystem : IAWSCameraSystem
    {
        private readonly Zenject.IFactory<LogicCameraSetting, CamParams, ILogicCamera> cameraFactory;
        private readonly AbstractCameraBehaviourData[] behaviourData;

        public AWSCameraSystem(Zenject.IFactory<LogicCameraSetting, CamParams, ILogicCamera> cameraFactory,
            [Zenject.InjectOptional] AbstractCameraBehaviourData[] behaviourData)
        {
            this.cameraFactory = cameraFactory;
            this.behaviourData = behaviourData ?? new AbstractCameraBehaviourData[0];
        }

        public ILogicCamera CreateCamera(LogicCameraSetting setting, CamParams camParams)
        {
            return cameraFactory.Create(setting, camParams);
        }

        public void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            camera.ChangePivot(pivot, type);
        }

        public void ChangeBehaviour(ILogicCamera camera, ICameraBehaviourData behaviourData)
        {
            camera.ChangeBehaviour(behaviourData);
        }

        public void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting)
        {
            if (setting != null)
                camera.ChangeRenderMode(setting, null);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, CAMERA_BEHAVIOUR behaviour, GameObject target, LogicCameraSetting setting)
        {
            ChangeRenderMode(camera, setting);

            AbstractCameraBehaviourData data = behaviourData.FirstOrDefault(d => d != null && d.Behaviour == behaviour);
            if (data != null)
            {
                data.Target = target;
                data.Pivot = pivot;
                camera.ChangeBehaviour(data);
            }
        }
    }
}
