/*
 * Turns incoming network discovery broadcasts into simulation sessions for the network service.
 * The data is colon-separated and needs at least five fields. The first field can be checked
 * against a whitelist read from configuration, and the third field becomes the student name.
 */
using System;
using System.Linq;
using DebugTools;
using TellaDor.Log;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.SimNetworkDiscovery
{
    [DisallowMultipleComponent]
    public class SimNetworkDiscovery : NetworkDiscovery

    {
        ILocalizationService _localization;
        INetworkService _networkService;
        private readonly string logTag = typeof(SimNetworkDiscovery).ToString();
        private string[] friendly_ips = null;


        [Inject]
        private void ResolveDependencies(INetworkService networkService, Configuration.IConfiguration configuration, ILocalizationService localization)
        {
            _networkService = networkService;
            _localization = localization;
            try
            {
                // If this lookup throws, friendly_ips stays null and every well-formed broadcast
                // is accepted.
                friendly_ips = configuration.GetStrDomain("Debug_NetworkWhiteList");
            }catch{
                //Display all scubscriptions
            }
        }

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            IStudent iStudent = new BaseStudent();
            string[] values = data.Split(':');
            // A message with fewer than five colon-separated fields is dropped; any fields after
            // the fifth are ignored.
            if (values.Length < 5)
            {
                logger.Log(logTag, String.Format("OnReceivedBroadcast {0} - {1} has an unexpected format. I don't show it", fromAddress, data));
                return;
            }
            if (friendly_ips != null)
            {
                if (!friendly_ips.Contains(values[0]))
                {
                    logger.Log(logTag, String.Format("OnReceivedBroadcast {0} - {1} is not in while list. I don't show it",fromAddress,data));
                    return;
                }
            }
      
             
            // A name containing a hyphen is replaced by the localized guest label, and any other
            // name is trimmed. Fields 0, 1, 3 and 4 are passed on with all spaces removed.
            iStudent.Name = values[2].Contains("-") ? _localization.Get("menu_guest") : values[2].Trim();
            _networkService.AddSimulationSession(new SimulatorNetSession(
                values[0].Replace(" ", ""),
                values[1].Replace(" ", ""),
                iStudent,
                values[3].Replace(" ", ""),
                values[4].Replace(" ", "")));
        }

        IExtendedLogger logger = LogManager.Instance.GetLogger();
    }
}
