/*
 * Drives a replay player UI: a play/pause toggle, a seek slider and a "current / total" time
 * label, all backed by the injected replay service. Injection subscribes to service progress.
 * InitializeComponent wires the button and slider events, and OnDisable removes them. While a
 * replay plays, a coroutine updates the slider and label once per second.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_Replay : AbstractHComponent
	{
		public override string ComponentID {
			get {
				// Returns the runtime type name, for example "TellaDor.HUD.HCOM_Replay".
				return this.GetType ().ToString ();
			}
		}

        public HCOM_Replay()
        {
            
        }
        
        HDES_Replay replayDescriptor;
        ISceneReplayService replayService;

        float lastReplayTime;
        
        [Inject]
        void Resolve(ISceneReplayService rs){
            replayService = rs;
            // The total duration is read once at injection and is reused by every label refresh.
            lastReplayTime = replayService.LastReplayTime;

            replayService.OnReplayProgress += HandleOnReplayProgress;
        }
        private void HandleOnReplayProgress(float replayIndex)
        {
            // The progress value is treated as a 0–1 fraction of the slider's range.
            replayDescriptor.slider.normalizedValue = replayIndex;
        }
		
		public override void ShowComponent (object screenData)
		{
		}

		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			replayDescriptor = (HDES_Replay)descriptor;

			replayDescriptor.playButton.gameObject.SetActive(true);
			replayDescriptor.pauseButton.gameObject.SetActive(false);

            RefreshTime();

			replayDescriptor.slider.OnChangeValue += OnChangeValueSlider;
            replayDescriptor.slider.OnClick += HandleOnClick;

			replayDescriptor.playButton.OnClickButton += OnClickPlayButton;
			// Both buttons call the same toggle, and only one of them is visible at a time.
			replayDescriptor.pauseButton.OnClickButton += OnClickPlayButton;

		}

        void OnClickPlayButton()
		{
            if (replayService.IsPlaying)
			{
				replayService.StopReplay();
				replayDescriptor.playButton.gameObject.SetActive(true);
				replayDescriptor.pauseButton.gameObject.SetActive(false);
			}
			else {
				// Playback starts from the slider's current position.
				replayService.StartReplay(replayDescriptor.slider.value);
				replayDescriptor.playButton.gameObject.SetActive(false);
				replayDescriptor.pauseButton.gameObject.SetActive(true);
			}
            // A polling coroutine starts on every click. If nothing is playing, it only restores
            // the play button.
            StartCoroutine(UpdateSlider());

		}
		IEnumerator UpdateSlider(){
			if(replayService != null){
				while (replayService.IsPlaying) {
                    RefreshTime();
                    // Multiplying by 1.0f forces float division, so index 30 of 120 gives 0.25
                    // rather than 0.
                    replayDescriptor.slider.value = (replayService.CurrentReplayIndex*1.0f) / replayService.LastReplayIndex;
					yield return new WaitForSeconds(1.0f);
				}

                replayDescriptor.playButton.gameObject.SetActive(true);
				replayDescriptor.pauseButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Seeking jumps the service to the slider value and shows the real time for that position,
		/// then restarts polling.
		/// </summary>
		void OnChangeValueSlider(){
            replayService.GoToIndex(replayDescriptor.slider.value);
            replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(replayService.GetRealTimeCurrentPositionSlider(replayDescriptor.slider.value)) + " / " + TimeUtils.GetTimeAsMMSString(lastReplayTime);
            StartCoroutine(UpdateSlider());
        }

        void HandleOnClick()
        {
            if (replayService.IsPlaying)
            {
                replayDescriptor.playButton.gameObject.SetActive(true);
                replayDescriptor.pauseButton.gameObject.SetActive(false);
            }
            // The service is paused on any slider click, and the play button is shown if a replay
            // was running.
            replayService.PauseReplay();
        }

        void OnDisable()
		{
			// Every handler added at initialization and injection is removed here.
			replayDescriptor.slider.OnChangeValue -= OnChangeValueSlider;
            replayDescriptor.playButton.OnClickButton -= OnClickPlayButton;
            replayDescriptor.slider.OnClick -= HandleOnClick;
            replayDescriptor.pauseButton.OnClickButton -= OnClickPlayButton;

            if (replayService != null)
                replayService.OnReplayProgress -= HandleOnReplayProgress;
		}

        void RefreshTime()
        {
            replayDescriptor.replayTime.text = TimeUtils.GetTimeAsMMSString(replayService.CurrentReplayTime) + " / " + TimeUtils.GetTimeAsMMSString(lastReplayTime);
        }
    }
}
