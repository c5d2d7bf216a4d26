/*
 * Runs an external fingerprint program as a child process and reports results through events.
 * CheckIsWorking launches it with the argument reader.ok, and ReadFingerPrint passes three output
 * file names. The process's Exited event only raises a flag. Tick runs in the update loop, polls
 * that flag, and then either checks for the token file or reads and deletes the three output files
 * before raising the matching event. Each launch overwrites _nitgenProcess and _reading, so only
 * the most recent launch is tracked.
 */
using TellaDor.Log;
using TellaDor.Services;
using System;
using System.Diagnostics;
using System.IO;
using Zenject;

public class NitgenFingerprintService : IFingerprintService, ITickable
{
    private const string MISSING_MSG = "FingerprintReader missing.";
    public string SocratesFingerprint { get; private set;}
    public string ProSimuladorFingerprint { get; private set;}
    public string WSQFingerprint { get; private set;}

    private Process _nitgenProcess = null;
    /// <summary>
    /// Set before each launch and read by Tick to decide which result to produce once the process
    /// exits.
    /// </summary>
    private bool _reading = false;
    /// <summary>
    /// Set by the Exited handler, which can run on a thread-pool thread. Tick consumes it so the
    /// events are raised from the tick loop.
    /// </summary>
    private bool _processExited = false;

    protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
    private readonly string logTag = "NitgenFingerprintService";
    public string ServiceName => "NitgenFingerprintService";
    public bool IsServiceReady { get; private set; }
    public event Action<bool> IsWorkingAnswerReceived;
    public event Action<bool> ReadFingerprintDone;
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void GlobalInitialization()
    {
        // Reports ready at once, without touching the reader hardware.
        IsServiceReady = true;
        OnServiceReady?.Invoke(this);
    }

    /// <summary>
    /// Empty, so a running read is not stopped.
    /// </summary>
    public void CancelRead()
    {
    }

    public void CheckIsWorking()
    {
        try
        {
            _reading = false;
            LaunchProcess();
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            // A failure to start, such as a missing executable, is reported as the reader not
            // working.
            IsWorkingAnswerReceived?.Invoke(false);
        }
    }

    public void ReadFingerPrint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            ReadFingerprintDone(false);
        }
    }


    public void Tick()
    {
        if (!_processExited)
            return;

        // Cleared before handling, so each exit produces one result.
        _processExited = false;
        if (_reading)
        {
            _reading = false;
            GetFingerprintFiles();
        }
        else
        {
            GetTokenFile();
        }

    }

    private void InstanceIsWorking()
    {
        try
        {
            _reading = false;
            LaunchProcess();
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            IsWorkingAnswerReceived(false);
        }
    }

    private void InstanceReadFingerprint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            ReadFingerprintDone(false);
        }
    }

    private void LaunchProcess()
    {
        // Asks the program to produce a file named reader.ok; the two empty names leave trailing
        // spaces in the argument string.
        LaunchProcess("reader.ok", string.Empty, string.Empty);
    }

    private void LaunchProcess(string textFile, string imageFile, string wsqFile)
    {
        _nitgenProcess = new Process();
        string path = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";      
        _nitgenProcess.StartInfo.WorkingDirectory = path;
        _nitgenProcess.StartInfo.FileName = path + "NitgenProgram.exe";
        // The names are joined with spaces and no quotes, so they must not contain spaces.
        _nitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
        _nitgenProcess.StartInfo.UseShellExecute = false;
        _nitgenProcess.StartInfo.CreateNoWindow = true;
        // Without this, Exited is never raised and Tick never gets a result.
        _nitgenProcess.EnableRaisingEvents = true;
        _nitgenProcess.Exited += OnProcessExit;

        _nitgenProcess.Start();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        _processExited = true;
    }

    private void GetTokenFile()
    {
        try
        {
            string path = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/reader.ok";
            // Success means only that the token file exists after the exit; the exit code is not
            // examined.
            IsWorkingAnswerReceived?.Invoke(File.Exists(path));
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            IsWorkingAnswerReceived?.Invoke(false);
        }
    }

    private void GetFingerprintFiles()
    {
        try
        {
            string path = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";
            // If any of the three files is missing, ReadAllText throws and the catch reports
            // false. Properties read before the failure keep their new values.
            SocratesFingerprint = File.ReadAllText(path + "fingerText.txt");
            ProSimuladorFingerprint = File.ReadAllText(path + "fingerImage.txt");
            WSQFingerprint = File.ReadAllText(path + "fingerWSQ.txt");
            // Deleting the files after reading keeps a later read from picking up the same output.
            File.Delete(path + "fingerText.txt");
            File.Delete(path + "fingerImage.txt");
            File.Delete(path + "fingerWSQ.txt");
            ReadFingerprintDone?.Invoke(true);
        }
        catch (Exception ex)
        {
            logger.LogError(logTag, ex.ToString());
            ReadFingerprintDone?.Invoke(false);
        }
    }
}
