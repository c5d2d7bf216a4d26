using UnityEngine;

// The project's GlobalShaderVariables: the global shader variables the scenes' configuration sets, which the
// performance debugger's window draws and applies again. They are listed by the scenes' configuration, which this
// copy does not hold, so none is listed and there is nothing to draw or apply.
namespace Assets.configuration.scenes.Scripts
{
    public static class GlobalShaderVariables
    {
        public static void DrawVariables(Rect windowPosition)
        {
        }

        public static void UpdateValues()
        {
        }
    }
}
