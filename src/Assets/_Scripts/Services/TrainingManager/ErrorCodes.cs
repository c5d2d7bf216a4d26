namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Results of the Training-Manager editor's exercise validation (TrainingManagerEditorGlobalService.ValidateExercise,
    /// cast to int). The item managers answer 9 when two items share a name and 18 when an item's script does not parse.
    /// </summary>
    public enum ErrorCodes
    {
        VALID = 0,
        UNATTENDED = 1,
        ID_NOT_DEFINED = 2,
        TITLE_NOT_DEFINED = 3,
        DESCRIPTION_NOT_DEFINED = 4,
        INCOHERENT_TRIGGER_ASSET = 5,
        INCOHERENT_SPAWNPOINT_ASSET = 6,
        INCOHERENT_ASSET_SCRIPT = 7
    }
}
