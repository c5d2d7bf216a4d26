/*
 * String extensions for path and asset names, such as stripping folders, extensions and suffixes,
 * plus a width estimate for GUI labels and a whitespace cleaner for scripts.
 */
namespace MojoSharp.Utils
{
    public static class StringUtils
    {
        public static string RemovePath(this string value)
        {
            // With no slash, LastIndexOf returns -1 and the whole string comes back; "a/b/c.txt"
            // gives "c.txt".
            return value.Substring(value.LastIndexOf("/") + 1);
        }

        public static string AddExtension(this string value, string extension)
        {
            return value + "." + extension;
        }

        public static string RemoveExtension(this string value)
        {
            return HasExtension(value) ? value.Replace(value.Substring(value.LastIndexOf(".")), "") : value;
        }

        public static bool HasExtension(this string value)
        {
            // A dot at index 0, as in ".gitignore", does not count as an extension.
            return value.LastIndexOf(".") > 0;
        }

        public static bool HasExtension(this string value, string extension)
        {
            return value.LastIndexOf("." + extension) == value.Length - (extension.Length + 1);
        }

        public static string ToAssetName(this string path)
        {
            return path.RemovePath().RemoveExtension();
        }

        public static bool HasSufix(this string value, string sufix)
        {
            return value.LastIndexOf(sufix) > 0;
        }

        public static string RemoveSufix(this string value, string sufix)
        {
            if (!value.HasSufix(sufix))
                return value;

            return value.Replace(value.Substring(value.LastIndexOf(sufix)), "");
        }

        public static string RemoveCloneSufix(this string value)
        {
            return value.RemoveSufix("(Clone)");
        }

        public static string ToProjectPath(this string value)
        {
            // For example, "C:/Project/Assets/Models/car.fbx" becomes "Assets/Models/car.fbx"; a
            // path that starts with "Assets" or doesn't contain it is returned unchanged.
            if (!(value.IndexOf("Assets") > 0))
                return value;
            return value.Replace(value.Substring(0, value.IndexOf("Assets")), "");
        }

        public static float ToGUISize(this string value)
        {
            // Under ten characters the width is 10 per character, so 4 characters give 40; longer
            // strings add 4.5 per extra character, so 14 gives 100 + 4 × 4.5 = 118.
            if (value.Length < 10) return value.Length * 10f;
            else return 100f + (value.Length - 10) * 4.5f;
        }

        public static string Clean(this string script)
        {
            // Tabs and line breaks are deleted rather than turned into spaces, so text on adjacent
            // lines runs together; the final Trim only removes outer whitespace.
            script = script.Replace("\t", string.Empty);
            script = script.Replace("\r", string.Empty);
            script = script.Replace("\n", string.Empty);
            script = script.Trim();
            return script;
        }

    }
}
