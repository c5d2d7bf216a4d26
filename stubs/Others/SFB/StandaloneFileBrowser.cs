// Stand-in for Standalone File Browser (SFB): the native open-file dialog. There is no desktop dialog here: the panel is
// answered from StandaloneFileBrowser.Answer when code (or a test) has set it, else it is cancelled (empty array).
namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        // The paths the next panel returns; consumed by it.
        public static string[] Answer;

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string[] result = Answer ?? new string[0];
            Answer = null;
            if (!multiselect && result.Length > 1) result = new[] { result[0] };
            return result;
        }
    }
}
