/*
 * Lets buttons repair or toggle vehicle breakdowns. Init fetches the BaseBreakdownController from
 * the vehicle. On each Update the repair-all button calls RepairAll, and each list element whose
 * button went down toggles its own breakdown id.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BreakdownInput : BaseInputModule
    {
        [Serializable]
        public class Element
        {
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            public Id breakdownId;
        }

        [ActionIdProperty(typeof(RewiredActions))]
        public int repairAll = 198;
        public List<Element> breakdownList;

        private BaseBreakdownController breakdownController;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // Update uses this controller without a null check, so Init must run first.
            breakdownController = v.GetComponent<BaseBreakdownController>();
        }

        public override void Update()
        {
            if (IsButtonDown(repairAll))
                breakdownController.RepairAll();

            // There is no break, so several elements can toggle during the same frame.
            foreach (Element element in breakdownList)
            {
                if (IsButtonDown(element.actionId))
                    breakdownController.Toogle(element.breakdownId);
            }
        }

    }
}
