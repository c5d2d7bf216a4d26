/*
 * Extends MyLogHandler so that each Unity log message and exception is also written, with a
 * timestamp and its level, to a temporary file under the application data logs folder. The file is
 * opened on the first message. Close flushes it and moves it to Temp, replacing the name prefix
 * with HWID, so HWID should be set before Close is called. Dispose does nothing, so only Close
 * releases the file.
 */
using System;
using System.IO;
using UnityEngine;

namespace TellaDor.Log
{
    public class FileLogHandler : MyLogHandler, IDisposable
    {
        FileStream fileStream;
        StreamWriter streamWriter;
        string filename;
        string _logpath;
        public string HWID { get; set; }

        public FileLogHandler() { }

        public void Dispose()
        {
        }

        public override void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            if (streamWriter == null)
                Open();
            base.LogFormat(logType, context, format, args);

            // Exactly two arguments with this format count as a tag and a message, and the file
            // gets "[tag] message" instead of the coloured console format.
            if (format == "{0}: {1}" && HasTag(args))
                Write(logType, string.Format("[{0}] {1}", args[0], args[1]));
            else
                Write(logType, string.Format(format, args));
        }

        public override void LogException(Exception exception, UnityEngine.Object context)
        {
            if (streamWriter == null)
                Open();
            base.LogException(exception, context);

            Write(LogType.Exception, exception.ToString());
        }

        void Write(LogType logType, string message)
        {
            // Errors and exceptions are preceded by an extra line naming the level.
            if (logType == LogType.Exception || logType == LogType.Error)
                streamWriter.WriteLine(string.Format(@"\n\r**************** {0}", logType.ToString()));

            streamWriter.WriteLine(string.Format(@"[{0:yyyy/MM/dd hh:mm:ss}] [{1}] {2}", DateTime.Now, logType, message));
            // Flushing after each line keeps the file up to date if the process stops without
            // calling Close.
            streamWriter.Flush();
        }

        void Open()
        {
            // The name carries the time to the second, and Close later rebuilds the temporary path
            // from this same string.
            filename = string.Format("simuplatform_{0:yyyyMMddhhmmss}", DateTime.Now);
            _logpath = TempLogPath();
            if (!Directory.Exists(_logpath))
                Directory.CreateDirectory(_logpath);
            string logfile = _logpath + "/" + filename.AddExtension("tmplog");
            fileStream = new FileStream(logfile, FileMode.Create, FileAccess.ReadWrite);
            streamWriter = new StreamWriter(fileStream);
        }

        public void Close()
        {
            string logpath = TempLogPath();
            // Assumes Open has run; if nothing was logged, filename is null and this line throws.
            string logfilename = filename.Replace("simuplatform", HWID);
            string logtempfile = logpath + "/" + filename.AddExtension("tmplog");
            // The destination is relative to the working directory, and File.Move throws if that
            // file already exists.
            string logfile = "Temp/" + logfilename.AddExtension("smklog");
            Debug.Log(string.Format("Moving [{0}] to [{1}]", logtempfile, logfile));
            if (fileStream != null)
            {
                fileStream.Flush();
                fileStream.Close();
            }
            // With the writer cleared, the next log call opens a new file.
            streamWriter = null;
            fileStream = null;
            File.Move(logtempfile, logfile);
        }

        public static string TempLogPath()
        {
            return FileNamesPaths.GetApplicationDataPath() + "/logs";
        }
    }
}
