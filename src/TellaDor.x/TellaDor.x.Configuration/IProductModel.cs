using System;
using System.Collections.Generic;

// The project's product model (ProductModelFromFile): the product file's keys merged root -> product -> country.
namespace TellaDor.Configuration
{
    public interface IProductModel
    {
        Dictionary<string, Param> ProductParameters { get; }
        int ProductId { get; }
        string ProductKey { get; }
        string ProductRoot { get; }
        string ProductSimulatorFsmPrefabName { get; }
        string ProductLoginFsmPrefabName { get; }
        string ProductLogoFileName { get; }
        string ProductSpriteFileName { get; }
        string ProductIconFileName { get; }
        string ProductMenuFilePath { get; }
        string ProductInstructorVehicle { get; }
        string ProductInstVehicleTransmission { get; }
        string ProductInstVehicleBillboard { get; }
        string InfractionsFileName { get; }
        string UpdaterPath { get; }
        string ConnectionManagerPath { get; }
        string ConnectionManagerName { get; }
        string LocutionPrefix { get; }
        float LocutionRate { get; }
        string AtlasPrefix { get; }
        string AtlasAulaPrefix { get; }
        bool TakeStudentPicture { get; }
        bool ExitIfNoSessionScheduled { get; }
        bool ReturnToMainMenuWhenEnd { get; }
        bool NotifyNoMoreDemosAllowed { get; }
        bool ShowInfractionDescriptions { get; }
        bool RejectUnsubscribedStudents { get; }
        bool EnableWebcam { get; }
        IStudent StudentProfileType { get; set; }
        IInstructor InstructorProfileType { get; set; }
        bool ShowTransmissionType { get; }
        bool ShowLoad { get; }
        bool ShowLoadType { get; }
        string [] WelcomeMessages { get; }
        string[] GoodbyeMessages { get; }
        string[] ConfigurationParams { get; }
        string[] AvailableLanguages { get; }
        string[] AvailableCountries { get; }
        string [] AvailableExercises { get; }
        String Audiobank { get; }
        int CPFDigits { get; }
        string FreeExercisePrefabName { get; }
        bool RunExerciseForDemo { get; }
        string DemoExercisePrefabName { get; }
        int DemoBlockID { get; }
        int DemoExerciseID { get; }
        int CalibrationBlock { get; }
        int ShortCalibrationBlock { get; }
        bool IsPI { get; }
        bool ProductDisconnectionByTime { get; }
        bool ProductDisconnectionByCancel { get; }
        bool ProductRestartAfterSession { get; }
        float ProductTimeout { get; }
        float ProductLogoutTime { get; }
        float ProductResultsTime { get; }
        string ProductSocratesURL { get; }
        bool ProductInfractionsNotification { get; }
        bool ProductHasObserverPanel { get; }
        bool ProductEnableEntitiesCrossing { get; }
        bool ProductEnvironmentModifiers { get; }
        string ProductGUIManagerConfig { get; }
        bool ProductHasLateralAdherence { get; }
        bool ProductHasWindPanel { get; }
        bool ProductHasPhotoCapture { get; }
        bool ProductHasBreathalyzerLevel { get; }
        bool ProductHasTirednessLevel { get; }
        List<Type> TrainingManagerInitializationOrder { get; }
        List<Type> ReplaySceneInitializationOrder { get; }
        List<Type> NetworkSceneInitializationOrder { get; }
        List<Type> SceneInitializationOrder { get; }
        Type BabelController { get; }
        string InputPlayerName { get; }
        Type PlatformController { get; }
        bool HasDeformableSurface { get; }
        string ProductStatisticsFilter { get; }
        string ScreenConfigurations { get; }
        string ScreenConfigurationsVR { get; }
        string HudPositionConfiguration { get; }
        string ProductDashboardScreen { get; }
        string HudPositionConfigurationVR { get; }
    }
}
