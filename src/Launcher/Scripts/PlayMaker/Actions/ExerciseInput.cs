// The project's ExerciseInput: ids of the input actions of the Training Manager editor's free camera.
namespace TellaDor.Services.Options
{
    public static class ExerciseInput
    {
        /// <summary>
        /// Action ids of the editor camera preset of the input map (read through IInputService.GetButton/GetAxis).
        /// </summary>
        public static class ActionPreset
        {
            public const int INPUT_LOOK = 300;
            public const int INPUT_MOUSE_X = 301;
            public const int INPUT_MOUSE_Y = 302;
            public const int INPUT_HORIZONTAL = 303;
            public const int INPUT_VERTICAL = 304;
            public const int INPUT_FAST_MOVE = 305;
        }
    }
}
