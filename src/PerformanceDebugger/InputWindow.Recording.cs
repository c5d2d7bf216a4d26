namespace FENVENIA.PerformanceDebugger.Windows
{
    // The other half of InputWindow: the end of a recording, written to the file LoadRecord reads back
    // (<fileName>.pdir: time, key and state of each entry).
    public partial class InputWindow
    {
        void StopRecording()
        {
            isRecording = false;

            FileManager.FileWriterUtils.CreateFile(fileName, "pdir");
            foreach (KeyTime key in record)
            {
                FileManager.FileWriterUtils.Write(key.time);
                FileManager.FileWriterUtils.Write(key.keyCode.ToString());
                FileManager.FileWriterUtils.Write(key.state.ToString());
            }
            FileManager.FileWriterUtils.CloseFile();
        }
    }
}
