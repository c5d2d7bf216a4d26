using System;
using TellaDor.Services;
using UnityEngine;

// The project's monitor settings popup (input action 151 opens it with a MonitorSettingsPopupData): the operator picks
// a HUD monitor and moves or scales it; each change is applied at once by the GUI service, and Reset goes back to the
// monitor's values in ConfigurationMonitors.xml.
namespace TellaDor.HUD
{
    public class HMonitorSettings : SimplePopup
    {
        public float positionStep = 1f;
        public float scaleStep = 0.01f;

        private int _selectedMonitor;

        public int SelectedMonitor { get { return _selectedMonitor; } }

        private AbstractStateMachineGUIService MonitorsService
        {
            get { return (guiManager ?? GUIService) as AbstractStateMachineGUIService; }
        }

        public override void Show(IPopupData data, Func<string, bool> callback)
        {
            base.Show(data, callback);
            MonitorSettingsPopupData monitorData = data as MonitorSettingsPopupData;
            if (monitorData != null)
            {
                monitorData.hMonitorSettings = this;
                _selectedMonitor = Math.Max(0, monitorData.numMonitorContainer);
            }
        }

        public void SelectMonitor(int monitor)
        {
            var service = MonitorsService;
            if (service == null || service.GetMonitors.Count == 0) return;
            _selectedMonitor = ((monitor % service.GetMonitors.Count) + service.GetMonitors.Count) % service.GetMonitors.Count;
        }

        public void NextMonitor() { SelectMonitor(_selectedMonitor + 1); }

        public void PreviousMonitor() { SelectMonitor(_selectedMonitor - 1); }

        public void Move(Vector2 direction)
        {
            var service = MonitorsService;
            if (service == null || _selectedMonitor >= service.GetMonitors.Count) return;
            HUDMonitor monitor = service.GetMonitor(_selectedMonitor);
            monitor.m_offsetPosition += new Vector3(direction.x, direction.y, 0) * positionStep;
            service.setConfigurationMonitor(_selectedMonitor);
        }

        public void Scale(Vector2 direction)
        {
            var service = MonitorsService;
            if (service == null || _selectedMonitor >= service.GetMonitors.Count) return;
            HUDMonitor monitor = service.GetMonitor(_selectedMonitor);
            monitor.m_offsetScale += new Vector3(direction.x, direction.y, 0) * scaleStep;
            service.setConfigurationMonitor(_selectedMonitor);
        }

        public void ResetMonitor()
        {
            var service = MonitorsService;
            if (service == null || _selectedMonitor >= service.GetMonitors.Count) return;
            service.resetConfigurationMonitor(_selectedMonitor);
        }
    }
}
