using System;
using TellaDor.Services;
using TellaDor.Services.Registry;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The object registry: finds a registered object by GUID in one of the registries, cleans the
    /// destroyed objects out and sends the network registry to the network.</summary>
    public class RegistryWindow : BaseWindow
    {
        [Inject] private IRegistryService registryService;

        private Vector2 size = new Vector2(300, 200);
        private string guid = string.Empty;
        private RegistryType type = RegistryType.Network;
        private string found = string.Empty;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            foreach (RegistryType registry in Enum.GetValues(typeof(RegistryType)))
            {
                if (GUILayout.Toggle(type == registry, registry.ToString()))
                    type = registry;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            guid = GUILayout.TextField(guid);
            if (GUILayout.Button("Find"))
            {
                GameObject go = registryService.GetGameObjectByGUID(guid, type);
                found = go != null ? go.name : "not registered";
            }
            GUILayout.EndHorizontal();
            GUILayout.Label(found);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Clean nulls"))
                registryService.CleanNulls();
            if (GUILayout.Button("Apply to net"))
                registryService.ApplyToNet();
            GUILayout.EndHorizontal();
        }
    }
}
