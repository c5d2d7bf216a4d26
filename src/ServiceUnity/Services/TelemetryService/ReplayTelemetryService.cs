/*
 * Replays recorded telemetry from a semicolon-separated file. InitializeInScene reads the file
 * path from the context, registers with the global telemetry service, and loads the file into
 * timeLine, a map from column header to values per replay index. Gaps between recorded indices are
 * filled so that every index up to the replay's last one has a value, and GetValue and TryGetValue
 * look up the replay's current index. The service reports ready even when the file is missing or
 * unreadable; ExistsTelemetryInfo tells callers whether a file was found.
 */
using UnityEngine;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Log;
using TellaDor.Services.Telemetry;
using Zenject;
using TellaDor.Exceptions;

public class ReplayTelemetryService : ITelemetryService
{
    private readonly IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
    private readonly string logTag = "ReplayTelemetryService";

    [Inject]
    private ISceneReplayService replayService;
    [Inject]
    private IErrorHandler errorHandler;
    [Inject]
    private IContextService context;
    [Inject]
    private IGlobalTelemetryService _globalTelemetryService;

    private StreamReader reader;
    private FileStream stream;

    /// <summary>
    /// Keyed by column header, then by replay index; rebuilt in ReadTelemetryFile and set to null
    /// by FinalizeInScene.
    /// </summary>
    private Dictionary<string, Dictionary<int, float>> timeLine = new Dictionary<string, Dictionary<int, float>>();

    private bool hasTelemetryFile;

    public string ServiceName
    {
        get
        {
            return GetType().ToString();
        }
    }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        string path = null;

        try
        {
            path = context.GetVariableValue<string>("TelemetryFilePath");
        }
        catch (System.Exception e)
        {
            logger.Log(logTag, e.Message);
            // If the variable can't be read, path stays null, File.Exists returns false below, and
            // initialisation still ends with the service marked ready.
            if (OnServiceFailed != null) OnServiceFailed(this, 37, 3, e.Message);
        }

        _globalTelemetryService.SubscribeTelemetryService(this);

        if (!File.Exists(path))
        {
            string log = string.Format("File [{0}] not found", path);
            logger.LogError(logTag, log);

            hasTelemetryFile = false;
        }
        else
        {
            hasTelemetryFile = true;
            // hasTelemetryFile is set before reading, so it stays true even if parsing throws and
            // timeLine is left only partly filled.
            try
            {
                OpenTelemetryFile(path);
                ReadTelemetryFile();
            }
            catch (System.Exception e)
            {
                string log = string.Format("File [{0}] not found after decompress operation\n {1}", path, e.Message);
                logger.LogError(logTag, log);
            }
        }

        IsServiceReady = true;
        if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
    }

    public void FinalizeInScene()
    {
        _globalTelemetryService.UnsubscribeTelemetryService();
        timeLine.Clear();
        timeLine = null;
        if (ObjectUtil.IsNotNull(stream)) stream.Close();
        if (ObjectUtil.IsNotNull(reader)) reader.Close();
    }

    public void OnExerciseEndInScene()
    {

    }

    private void OpenTelemetryFile(string path)
    {
        stream = new FileStream(path, FileMode.Open);
        reader = new StreamReader(stream);
    }

    private void ReadTelemetryFile()
    {
        timeLine = new Dictionary<string, Dictionary<int, float>>();

        // The first line is the header, and its column order fixes the order of keys used to map
        // each later row's values.
        string[] split = reader.ReadLine().Split(';');
        BuildFirstLine(split);

        List<string> keys = timeLine.Keys.ToList();
        List<int> timeStamps = new List<int>();

        while (!reader.EndOfStream)
        {
            split = reader.ReadLine().Split(';');
            // The last column of each data row is the integer replay index; the columns from index
            // four up to it hold the values.
            int index = int.Parse(split[split.Length - 1]);
            timeStamps.Add(index);
            BuildLine(split, keys, index);
        }

        FinishTelemetryTimeLine(keys, timeStamps);

        keys.Clear();
        timeStamps.Clear();
    }

    private void BuildFirstLine(string[] split)
    {
        // Columns 0 to 3 and the final index column are skipped, so a header
        // a;b;c;d;Speed;Rpm;Index yields the keys Speed and Rpm.
        for (int i = 4; i < split.Length - 1; i++)
        {
            timeLine[split[i]] = new Dictionary<int, float>();
        }
    }

    private void BuildLine(string[] split, List<string> keys, int index)
    {
        float value;
        int iKeys = 0;
        for (int i = 4; i < split.Length - 1; i++)
        {
            // Values are parsed with Spanish number formatting, so 1,5 reads as 1.5; a cell that
            // fails to parse stores 0.
            float.TryParse(split[i], NumberStyles.Float, cultureInfo, out value);
            timeLine[keys[iKeys++]][index] = value;
        }
    }

    static CultureInfo cultureInfo = new CultureInfo("es-ES");

    private void FinishTelemetryTimeLine(List<string> keys, List<int> timeStamps)
    {
        //Lleno los tiempos 0 a primera marca
        int lastIndex = timeStamps[0];
        // Indices before the first recorded one get 0 for every key, and lastIndex starts at the
        // first recorded index so interpolation proceeds from there.
        for (int i = 0; i < timeStamps[0]; i++)
        {
            foreach (string key in keys)
            {
                timeLine[key][i] = 0.0f;
            }
        }

        //Interpolar entre marcas
        for (int i = 1; i < timeStamps.Count; i++)
        {
            // lastIndex advances one index at a time from the previous record to the next, so rows
            // are expected in ascending index order; a row whose index is not above lastIndex adds
            // no steps.
            while (lastIndex < timeStamps[i])
            {
                lastIndex++;
                foreach (string key in keys)
                {
                    float before = timeLine[key][timeStamps[i - 1]];
                    float after = timeLine[key][timeStamps[i]];
                    // before and after are the recorded values at the surrounding indices, and
                    // Scale's result is used as the Lerp fraction, which Mathf.Lerp clamps to
                    // 0..1.
                    float value = MathUtils.Scale(lastIndex, timeStamps[i - 1], timeStamps[i], 0, 1);

                    // Gear shift is not blended: every filled index takes the next recorded gear,
                    // so fractional gears never appear.
                    if (key.Equals(TelemetryId.GearShift.Header))
                    {
                        timeLine[key][lastIndex] = after;
                        continue;
                    }
                    timeLine[key][lastIndex] = Mathf.Lerp(before, after, value);
                }
            }
        }

        //Llenar el resto de tiempo
        while (lastIndex < replayService.LastReplayIndex)
        {
            // After the last record, each index up to the replay's LastReplayIndex repeats the
            // previous index's value.
            lastIndex++;
            foreach (string key in keys)
            {
                timeLine[key][lastIndex] = timeLine[key][lastIndex - 1];
            }
        }
    }

    public float GetValue(TelemetryId id)
    {
        // Without a replay service the value is 0; otherwise the header and the current index are
        // looked up directly.
        if (ObjectUtil.IsNotNull(replayService)) return timeLine[id.Header][replayService.CurrentReplayIndex];
        else return 0;
    }

    public bool TryGetValue(TelemetryId id, out float value)
    {
        if (timeLine.TryGetValue(id.Header, out Dictionary<int, float> dic))
        {
            if (dic.TryGetValue(replayService.CurrentReplayIndex, out value))
            {
                return true;
            }
        }
        // A value of -1 returned with false marks a header or index absent from the timeline.
        value = -1;
        return false;
    }

    public bool ContainsId(TelemetryId id)
    {
        if (ObjectUtil.IsNotNull(replayService)) return timeLine.ContainsKey(id.Header);
        else return false;
    }

    public bool ExistsTelemetryInfo()
    {
        return hasTelemetryFile;
    }
}
