using System;
using Zenject;
using UnityEngine;

namespace TellaDor.Services
{
/// <summary>
/// A MonoBehaviour base class derivated from IService.
/// 
/// Each service must be able to notifiy when a Service is ready to work: OnServiceReady and
/// also must be able to notify when it fails. OnServiceFailed event.
/// 
/// A ReferenceCount is used to controll that only one instance exists, when get more than one
/// will launch a debug error.
/// 
/// </summary>
public abstract class MonoService : MonoBehaviour, IService
{
	//The service helper to controll the instance
	[Inject]
	ServiceHelper _serviceHelper;

    //Console logger
    protected TellaDor.Log.IExtendedLogger logger = TellaDor.Log.LogManager.Instance.GetLogger();

	protected virtual void Start()
	{
		if(_serviceHelper == null)
            logger.LogError(ServiceName,"ServiceHelper is null");

		if(_serviceHelper.AddInstance(this) > 1)
            logger.LogError(ServiceName,"There are more than one instance!!!! Check dependencies");
								
	}

	private string _serviceName;
	public virtual string ServiceName {
		get { 
			if (string.IsNullOrEmpty(_serviceName)) 
			{
				_serviceName = GetType().ToString();
			}
			return _serviceName;
		}
	}
	
	protected bool CheckInstance()
	{
		return _serviceHelper.HasBeenInstancedPreviously(this);
	}
	
	public virtual bool IsServiceReady
    {
        get;
        protected set;
    }
	
    public abstract event ServiceReady OnServiceReady;
    public abstract event ServiceInitializationFailed OnServiceFailed;

      
}
}
