using System.Collections.Generic;

// The project's configuration: values by key with the override -> SimFleet -> product -> application precedence,
// the product model and hardware, and the parameter and template databases (DefaultConfiguration).
namespace TellaDor.Configuration
{
    public interface IConfiguration
    {
        Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }
        FoscamConfigDB FoscamConfigurationDB { get; }
        ParamDB OriginalSimParametersDB { get; }
        ConfigurationParamDB ConfigurationParametersDB { get; }
        ResultDB ResultsParametersDB { get; }
        IConfigInstructor ConfigurationInstructor { get; }

        float ClosePopupDefaultTimeout { get; }
        IProductModel ProductModel { get; }
        IHardwareConfiguration HardwareConfiguration { get; }
        string Language { get; }
        string Country { get; }
        NETWORK_MODE NetworkMode { get; }
        bool FeedRegistry { get; }
        bool IsOtherSimulatorInstanceRunning { get; set; }
        string[] validProcesses { get; set; }

        string[] ProductWeathers { get; }
        string[] ProductVehicles { get; }
        string[] ProductScenes { get; }
        string[] ProductExercises { get; }

        string[] GetStrDomain(string key);
        string GetStrValue(string key);
        float GetFloatValue(string key);
        int GetIntValue(string key);
        bool GetBoolValue(string key, bool defaultValue);
        int GetSoftwareType();

        void SetStrValue(string key, string val);
        void SetFloatValue(string key, float val);
        void SetIntValue(string key, int val);
    }
}
