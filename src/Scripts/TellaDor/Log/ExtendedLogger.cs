/*
 * Extends Unity's Logger. When it is built on a FileLogHandler, it keeps that handler so that HWID
 * changes are forwarded to it and CloseLogger can close it. The parameterless form wraps Unity's
 * default handler, and CloseLogger then does nothing.
 */
using UnityEngine;

namespace TellaDor.Log
{
    public class ExtendedLogger : Logger, IExtendedLogger
    {
        private FileLogHandler flhandler;
        private string _HWID;
        public string HWID
        {
            get
            {
                return _HWID;
            }
            set
            {
                _HWID = value;
                if (flhandler != null)
                    flhandler.HWID = value;
            }
        }

        private bool mustCloseLogHandler = false;
        public ExtendedLogger(ILogHandler logHandler) : base(logHandler)
        {
            if (logHandler is FileLogHandler)
            {
                mustCloseLogHandler = true;
                flhandler = (FileLogHandler)logHandler;
            }
        }

        public ExtendedLogger() : base(Debug.unityLogger.logHandler) { }

        public void CloseLogger()
        {
            // The HWID is pushed again just before closing, so the handler holds the latest value.
            if (flhandler != null)
                flhandler.HWID = HWID;
            if (mustCloseLogHandler)
                flhandler.Close();
        }
    }
}
