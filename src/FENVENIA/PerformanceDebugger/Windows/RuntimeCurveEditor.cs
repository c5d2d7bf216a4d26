using System.Globalization;
using UnityEngine;

// The debugger's in-game editor of an AnimationCurve: one row of text fields per key (time, value, in and out
// tangents); what is typed and parses is written back into the curve. AllowOverwrite makes it re-read the keys
// after the curve was rewritten from outside (a loaded settings file).
namespace FENVENIA.PerformanceDebugger.Windows
{
    public class RuntimeCurveEditor
    {
        private readonly AnimationCurve curve;
        private string[,] fields;
        private bool reload;

        public RuntimeCurveEditor(AnimationCurve curve)
        {
            this.curve = curve;
        }

        public void Init()
        {
            Keyframe[] keys = curve.keys;
            fields = new string[keys.Length, 4];
            for (int i = 0; i < keys.Length; i++)
            {
                fields[i, 0] = Format(keys[i].time);
                fields[i, 1] = Format(keys[i].value);
                fields[i, 2] = Format(keys[i].inTangent);
                fields[i, 3] = Format(keys[i].outTangent);
            }
            reload = false;
        }

        public void AllowOverwrite()
        {
            reload = true;
        }

        public AnimationCurve ModifyCurve()
        {
            if (fields == null || reload || fields.GetLength(0) != curve.length)
                Init();

            Keyframe[] keys = curve.keys;
            bool changed = false;
            for (int i = 0; i < keys.Length; i++)
            {
                GUILayout.BeginHorizontal();
                for (int j = 0; j < 4; j++)
                {
                    fields[i, j] = GUILayout.TextField(fields[i, j], GUILayout.Width(60));
                    if (float.TryParse(fields[i, j], NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                    {
                        switch (j)
                        {
                            case 0: changed |= keys[i].time != v; keys[i].time = v; break;
                            case 1: changed |= keys[i].value != v; keys[i].value = v; break;
                            case 2: changed |= keys[i].inTangent != v; keys[i].inTangent = v; break;
                            default: changed |= keys[i].outTangent != v; keys[i].outTangent = v; break;
                        }
                    }
                }
                GUILayout.EndHorizontal();
            }

            if (changed)
                curve.keys = keys;
            return curve;
        }

        private static string Format(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
