/*
 * Base class for a game GUI service built on the state-machine GUI service. It reports the outcome
 * of initialization through the ready and failure events, and forwards GUI messages to the event
 * hub. Subclasses choose the splash screen by name. When the service is disabled, it unloads
 * unused assets and forces a garbage collection.
 */
using TellaDor.HUD;
using TellaDor.Factories;
using System;
using UnityEngine;
using SMKSocratesCOMDLL;
using TellaDor.Services.PackageManager;

namespace TellaDor.Services
{
    public abstract class TellaDorGUIService : AbstractStateMachineGUIService
    {
        public static Color DefaultBlue = new Color(0.0f, 171.0f / 255.0f, 1.0f);

        [Zenject.Inject]
        protected IPOFactory _poFactory;

        #region Abstract Methods
        public abstract string GetSplashScreenName();
        #endregion Abstract Methods

        #region IService
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        #endregion IService

        #region SMKAwake
        /// <summary>
        /// On success the ready flag is set before OnServiceReady fires, so handlers already see
        /// the service as ready. On failure the flag is left unchanged, and the group code, error
        /// code and message are passed on as received.
        /// </summary>
        protected override void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage)
        {
            if (result)
            {
                _IsServiceReady = true;
                if (OnServiceReady != null)
                    OnServiceReady(this);
            }
            else
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, groupCode, errorCode, resultMessage);
            }
        }
        #endregion SMKAwake

        #region SMKOnDisable
        public override void SMKOnDisable()
        {
            Resources.UnloadUnusedAssets(); // Descarga los assets que tiene cargados
            GC.Collect();
        }
        #endregion SMKOnDisable

        #region IGUIService
        /// <summary>
        /// The UI root is the GameObject that this service component is attached to.
        /// </summary>
        public override GameObject GetUIRoot()
        {
            return this.gameObject;
        }
        /// <summary>
        /// Subscribers receive GUI messages through _eventHUB, not from this service directly.
        /// </summary>
        public override void NotifyEventMessage(IGUIServiceMessage guiMessage)
        {
            this._eventHUB.Publish(guiMessage);
        }
        public override void Dispose()
        {
        }
        #endregion IGUIService

        /// <summary>
        /// Changes to whatever screen name the concrete subclass returns from GetSplashScreenName.
        /// </summary>
        public void CreateSplashScreen(Sprite logoTex)
        {
            ChangeScreen(GetSplashScreenName());
        }

        /// <summary>
        /// m_MainMonitor is compared by reference and skipped, so every other monitor in Monitors
        /// receives the logo.
        /// </summary>
        public void SetMonitorsLogo(Sprite logoTex)
        {
            foreach (HUDMonitor monitor in Monitors)
            {
                if (m_MainMonitor != monitor)
                {
                    monitor.setLogo(logoTex);
                }
            }
        }

        public void GetLogo()
        {
        }
    }

}
