/*
 * Writes telemetry traces to a text file. When Zenject runs the injected Initialize after filling
 * the configuration field, it builds a timestamped path from the configured telemetry folder. It
 * then opens a StreamWriter in append mode, marks the service ready and raises OnServiceReady.
 * WriteTrace then appends one line per IPersistent, and Dispose flushes and closes the writer. The
 * scene hooks do nothing.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;
using System.IO;
using TellaDor.Log;

namespace TellaDor.Services
{
    public class BasicPersistentService : IPersistentService, ISceneService
    {
        public const string SERVICE_NAME = "BasicPersistentService";
        private IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private readonly string logTag = typeof(BasicPersistentService).ToString();

        [Inject]
        private IConfiguration configuration;
        private bool m_IsServiceReady;
        private string m_ServiceName = SERVICE_NAME;

        private StreamWriter file;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName
        {
            get
            {
                // Falls back to the runtime type name when the stored name is empty; the field
                // starts as SERVICE_NAME.
                if (string.IsNullOrEmpty(m_ServiceName))
                    m_ServiceName = GetType().ToString();

                return m_ServiceName;
            }
        }

        public bool IsServiceReady
        {
            get
            {
                return m_IsServiceReady;
            }
        }

        public void WriteTrace(IPersistent data)
        {
            logger.Log(logTag, "writting line: " + data.PersistentRepresentation);
            // The trace is logged before this check, so lines still reach the log when the file
            // failed to open; they just aren't written to disk.
            if (file == null)
            {
                logger.LogError(logTag, "Persistent file not available in " + ServiceName);
                return;
            }
            file.WriteLine(data.PersistentRepresentation);
        }

        public void Dispose()
        {
            logger.Log("Dispose " + ServiceName);
            if (file != null)
            {
                file.Flush();
                file.Close();
            }
        }
        [Inject]
        public void Initialize()
        {
            logger.Log("Initialize " + ServiceName);
            try
            {
                // Guards against opening a second writer if Initialize runs again after it has
                // already succeeded.
                if (!m_IsServiceReady)
                {
                    DateTime time = DateTime.Now;

                    // The timestamp runs from the four-digit year down to ten-thousandths of a
                    // second, so each run gets its own file under the configured folder.
                    var pathFile = configuration.GetStrValue("Configuration_TelemetryPath") + "/Telemetry_" + string.Format("{0:yyyyMMddHHmmssffff}", time)+ ".txt";
                    logger.Log("Try to open persistent file in " + pathFile);
                    file = new StreamWriter(pathFile, true);
                    
                    logger.Log("Service Ready: " + ServiceName);
                    m_IsServiceReady = true;
                    if (OnServiceReady != null)
                        OnServiceReady(this);
                }
            }
            catch (Exception e)
            {
                // A failure here leaves file null and the service not ready, so afterwards
                // WriteTrace only logs errors.
                logger.LogException(e);
                logger.LogError(logTag, "Error initializing service " + ServiceName);
            }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {

        }

        public void OnExerciseEndInScene()
        {

        }

        public void FinalizeInScene()
        {
                       
        }
    }
}
