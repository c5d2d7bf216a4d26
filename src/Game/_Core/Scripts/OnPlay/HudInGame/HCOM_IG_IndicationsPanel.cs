/*
 * Shows a transient indication made of localized text plus an optional icon or sprite animation.
 * Visibility is driven only by the body's alpha. Each IndicationMessageData message resets the
 * panel, sets alpha to 1, and starts a hide timer that later sets alpha to 0. The frame animation
 * keeps running only while that alpha stays non-zero. The sprite atlas is requested on injection
 * and may arrive later through a callback; until then every sprite lookup is skipped.
 */
using System;
using System.Collections;
using Assets;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
    public class HCOM_IG_IndicationsPanel : AbstractHComponentWithMessagingSupport
    {
        private SpriteAtlas atlas;
        protected HDES_IG_IndicationsPanel indicationsDescriptor;

        [Inject]
        protected IDataBusService databus;

        protected IEnumerator animRoutine;
        protected IEnumerator hideRoutine;

        [Inject]
        public void PostInject()
        {
            // The service may return the atlas now or deliver it later through HandleOnAtlasReady;
            // either assignment ends up in the same field.
            atlas = _guiService.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            indicationsDescriptor = (HDES_IG_IndicationsPanel)descriptor;
            SetInitialValues();
        }

        public override void ShowMessage(IHUDMessage message)
        {
            if (message is IndicationMessageData)
            {
                // Stops the previous timer and animation so an earlier timer cannot hide this new
                // message early, and an old animation cannot keep overwriting the new icon.
                if (animRoutine != null) StopCoroutine(animRoutine);
                if (hideRoutine != null) StopCoroutine(hideRoutine);

                //Sacamos texto
                if (message.message != null)
                    indicationsDescriptor.indicationText.text = Localization.Get(message.message);

                indicationsDescriptor.indicationBody.alpha = 1;

                // A zero or negative hideAt, such as the -1 sent by OnPlayAnimPassengers, falls
                // back to a 300-second timer.
                if (message.hideAt > 0)
                {
                    hideRoutine = HideAt(message.hideAt);
                    StartCoroutine(hideRoutine);
                }
                else
                {
                    hideRoutine = HideAt(300);
                    StartCoroutine(hideRoutine);
                }

                // Runs after alpha is set to 1 because StartAnimation loops only while alpha is
                // non-zero; with alpha still at 0 the animation would end at once.
                ProcessIcon(message.icon);
            }
        }

        public override void HideMessage()
        {
            indicationsDescriptor.indicationBody.alpha = 0;
        }

        protected void ProcessIcon(string icon)
        {
            //Si es nulo ocultamos onlyicon
            if (string.IsNullOrEmpty(icon))
            {
                // The image is only hidden, so its previous sprite stays assigned for the next
                // time it is shown.
                indicationsDescriptor.indicationImage.gameObject.SetActive(false);
            }
            else
            {
                indicationsDescriptor.indicationImage.gameObject.SetActive(true);
                //Animaciones
                if (icon.StartsWith("anim:"))
                {
                    var animName = icon.Replace("anim:", "");
                    var animDef = _guiService.GetAnimationDefinition(animName);
                    if (animDef != null)
                    {
                        animRoutine = StartAnimation(animDef);
                        StartCoroutine(animRoutine);
                    }
                    else
                    {
                        logger.Log("No esta definida la animacion " + animName + " en el fichero GUIManagerConfig");
                    }
                }
                //Iconos
                else if (icon.StartsWith("icon:"))
                {
                    // Strips the "icon:" prefix and uses the rest as the sprite name; while the
                    // atlas has not loaded, the old sprite is kept.
                    if(atlas != null) indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(icon.Replace("icon:", ""));
                }
                //En cualquier otro caso intentamos poner el icono   
                else
                {
                    if (atlas != null)
                        indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(icon);
                }
            }
        }

        private IEnumerator StartAnimation(IAnimDefinition animDef)
        {
            var iconpref = animDef.spritePrefix;
            var minVal = animDef.minValue;
            var maxVal = animDef.maxValue;
            var interval = animDef.frameSeconds;

            // Holds every frame number from minValue to maxValue inclusive: min 1 and max 4 give
            // [1,2,3,4], which become sprites prefix1 to prefix4.
            var frames = new int[(maxVal - minVal) + 1];
            for (int i = 0, j = minVal; i < frames.Length; i++, j++)
            {
                frames[i] = j;
            }

            var frameCounter = 0;

            // The loop ends when HideMessage zeroes the alpha or when no atlas is available.
            while (indicationsDescriptor.indicationBody.alpha != 0)
            {
                if (atlas == null)
                {
                    break;
                }
                indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(iconpref + frames[frameCounter].ToString());
                yield return new WaitForSeconds(interval);
                // Wraps the index around, so with four frames the index after 3 is 0 again.
                frameCounter = (frameCounter + 1) % frames.Length;
            }
        }

        private IEnumerator HideAt(float hideAt)
        {
            yield return new WaitForSeconds(hideAt);
            // Only the alpha changes here; the text and sprite stay set, and a running animation
            // exits at its next wake-up.
            HideMessage();
        }

        private void SetInitialValues()
        {
           indicationsDescriptor.indicationBody.alpha = 0;
        }

        #region evento play de anim de pasajeros en pcv

        void OnPlayAnimPassengers()
        {
            // Passes a hideAt of -1, so the 300-second default timer applies.
            ShowMessage(new IndicationMessageData("hud_ig_animPassengers", "anim:IG_A95", "HUD_InGameAtlas", -1f));
        }
        #endregion
    }
}
