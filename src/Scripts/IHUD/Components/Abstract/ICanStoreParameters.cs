using Sirenix.OdinInspector;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine.UI;
using Zenject;

// The project's ICanStoreParameters: the public surface of AbstractParametersHComponent, which implements it.
namespace TellaDor.HUD
{
    public interface ICanStoreParameters
    {
        VerticalLayoutGroup MenuGrid { get; }
        Dictionary<string, string> ModifiedParameters { get; }
        void StoreParameter(string paramID, string paramValue);
        string GetParameter(string paramID);
        void SaveParameters();
    }
}
