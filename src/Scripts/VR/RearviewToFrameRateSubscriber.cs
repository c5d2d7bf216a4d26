    /*
     * Registers this camera with the frame rate service once both services are ready and the
     * parent rearview is set up. Each service's ready event latches its own flag. When both are
     * set, the parent RearviewDescriptor is found, and the code waits for its OnReady if needed.
     * Every configuration set whose id matches the descriptor's IdConfig then subscribes this
     * camera with its fps bounds.
     */
    using UnityEngine;
    using TellaDor.Services;
    using Zenject;

    public class RearviewToFrameRateSubscriber : MonoBehaviour
    {
        [Inject]
        private IRearviewService rearviewService;

        [Inject]
        private IFrameRateService frameRateService;

        private bool rearview = false;
        private bool framerate = false;

        private RearviewDescriptor rwDescriptor;

        [Inject]
        void PrepareToSubscribe()
        {
            rearviewService.OnServiceReady += CheckIfCanSubscribe;
            frameRateService.OnServiceReady += CheckIfCanSubscribe;
        }

        void CheckIfCanSubscribe(IService service)
        {
            // Tells the two events apart by service name; OR-ing with the old value keeps an
            // earlier ready latched.
            rearview = service.ServiceName == rearviewService.ServiceName || rearview;
            framerate = service.ServiceName == frameRateService.ServiceName || framerate;
            if (rearview && framerate)
                Subscribe();
        }

        void Subscribe()
        {
            rwDescriptor = GetComponentInParent<RearviewDescriptor>();
            // Without a parent descriptor it logs and stops, and nothing gets subscribed.
            if (rwDescriptor.IsNull())
            {
                Debug.Log(gameObject.name + " checking " + gameObject.transform.parent.gameObject.name + " and rwDescriptor is null!!!");
                return;
            }
                
            rwDescriptor.OnReady += ApplyRearview;
            // Subscribing before checking IsReady covers both orders; ApplyRearview unsubscribes
            // itself.
            if (rwDescriptor.IsReady)
                ApplyRearview();
        }

        void ApplyRearview()
        { 
            rwDescriptor.OnReady -= ApplyRearview;

            var idConfig = rwDescriptor.IdConfig;
            foreach (RearviewConfiguration.Sets set in rearviewService.GetConfigurations().SetsRearviews)
            {
                // Each matching set subscribes the camera again, so duplicate ids mean several
                // subscriptions.
                if (set.ConfigurationId == idConfig)
                {
                    frameRateService.SubscribeCamera(GetComponent<Camera>(), set.MinFpsRequired, set.MaxFpsRequired, rwDescriptor.rearviewRenderer);
                }
            }
        }

    }
