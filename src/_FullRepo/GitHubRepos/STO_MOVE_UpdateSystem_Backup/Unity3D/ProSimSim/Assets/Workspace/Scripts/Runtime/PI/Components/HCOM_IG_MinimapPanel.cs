/*
 * Passes the panel's descriptor to the minimap service as its config, at once if the service is
 * ready or else when it reports ready. Showing the panel stretches the descriptor's minimap canvas
 * to fill its parent.
 */
using DG.Tweening;
using DynamicWaterNativeWrapper;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_MinimapPanel : AbstractHComponent
    {
        #region Variables
        [Inject]
        protected IMiniMapService _minimapService;
        private HDES_IG_MinimapPanel minimapDescriptor;


        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            minimapDescriptor = descriptor as HDES_IG_MinimapPanel;
            if (_minimapService.IsServiceReady)
            {
                _minimapService.SetMinimapConfig(minimapDescriptor);
            }
            else
            {
                _minimapService.OnServiceReady += OnMiniMapServiceReady;
            }
        }

        public override void ShowComponent(object screenData)
        {
            RectTransform _rectTransform = minimapDescriptor.miniMapCanvas.gameObject.GetComponent<RectTransform>();
            if (_rectTransform != null)
            {
                // Anchors spanning 0 to 1 with a zero sizeDelta make the rect exactly match its
                // parent's bounds.
                _rectTransform.anchorMax = UnityEngine.Vector2.one;
                _rectTransform.anchorMin = UnityEngine.Vector2.zero;

                _rectTransform.sizeDelta = UnityEngine.Vector2.zero;

                _rectTransform.localPosition = UnityEngine.Vector3.zero;
                _rectTransform.localScale = UnityEngine.Vector3.one;

                _rectTransform.anchoredPosition = UnityEngine.Vector2.zero;
            }
        }

        #endregion

        #region Private Methods

        void OnMiniMapServiceReady(IService service) {
            // Unsubscribing first stops any later ready event from applying the config again.
            _minimapService.OnServiceReady -= OnMiniMapServiceReady;
            _minimapService.SetMinimapConfig(minimapDescriptor);
        }
        #endregion
    }
}
