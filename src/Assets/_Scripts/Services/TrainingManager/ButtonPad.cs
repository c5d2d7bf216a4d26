namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Input action ids (IInputService.GetButtonDown) of the Training-Manager editor's keyboard map: leave the selected
    /// item or gizmo, undo and redo. The scene click is action 280 (TMInputToEntitiesManager).
    /// </summary>
    public enum ButtonPad
    {
        ESCAPE = 281,
        CUT = 282,
        PASTE = 283
    }
}
