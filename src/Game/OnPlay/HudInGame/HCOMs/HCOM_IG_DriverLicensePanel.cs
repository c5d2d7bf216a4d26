/*
 * Shows license points as a zero-padded "current/max" label (7 of 12 gives "07/12") and a row of
 * bars. Both are refreshed every frame from the injected service once ShowComponent has cached the
 * descriptor.
 */
using UnityEngine;
using Zenject;
using TellaDor;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HCOM_IG_DriverLicensePanel : AbstractHComponent
    {
        HDES_IG_DriverLicensePanel descriptor;

        [Inject] private IDriverLicenseService license;

        public override void ShowComponent(object screenData)
        {
            descriptor = GetComponent<HDES_IG_DriverLicensePanel>();

            SetPoints();
            // Unity stops calling Update on an inactive object, so SetBars never divides by this
            // zero maximum.
            if (license.MaxPoints == 0)
                gameObject.SetActive(false);
        }

        void Update()
        {
            SetPoints();
            SetBars();
        }

        void SetPoints()
        {
            descriptor.licensePoints.text = string.Format("{0:00}/{1:00}", license.CurrentPoints, license.MaxPoints);
        }

        void SetBars()
        {
            float percent = (float)license.CurrentPoints / (float)license.MaxPoints;
            var barPart = 1.0f / descriptor.bars.Count;

            for (int i = 0; i < descriptor.bars.Count; i++)
            {
                // A bar lights when the fraction is above its lower edge: 5 of 10 points with 4
                // bars gives 0.5 against edges 0, 0.25, 0.5 and 0.75, so two bars show.
                descriptor.bars[i].SetActive(percent > (i * barPart));
            }
        }
    }
}
