/*
 * Drives an external fingerprint program as a child process and reports results through static
 * events. IsWorking launches it in probe mode and later reports whether it left a reader.ok token.
 * ReadFingerprint launches it with three output file names; once it exits, the files are loaded
 * into the static properties and success is reported. The process exit only sets a flag, and
 * Update does the file work, with the reading field deciding which result to report.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class FingerprintReader : MonoBehaviour
{
	private const string missingMsg = "FingerprintReader missing.";

	public static event Action<bool> IsWorkingAnswerReceived;

	public static event Action<bool> ReadFingerprintDone;

	public static string SocratesFingerprint { get; private set; }

	public static string ProSimuladorFingerprint { get; private set; }

	public static string WSQFingerprint { get; private set; }

	private static FingerprintReader instance = null;

	private Process NitgenProcess = null;

	private bool reading = false;

	private bool processExited = false;

	public static void IsWorking()
	{
		if (instance != null)
		{
			instance.InstanceIsWorking();
		}
		else
		{
			FingerprintReader.IsWorkingAnswerReceived(obj: false);
		}
	}

	public static void ReadFingerprint()
	{
		if (instance != null)
		{
			instance.InstanceReadFingerprint();
		}
		else
		{
			FingerprintReader.ReadFingerprintDone(obj: false);
		}
	}

	public static void CancelRead()
	{
		if (instance != null)
		{
			// Only detaches the exit handler, so Update never reports for this run; the process
			// itself keeps running.
			instance.NitgenProcess.Exited -= instance.OnProcessExit;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		else
		{
			// A duplicate destroys its whole game object, leaving the first instance as the only
			// one.
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Update()
	{
		if (processExited)
		{
			processExited = false;
			if (reading)
			{
				reading = false;
				GetFingerprintFiles();
			}
			else
			{
				GetTokenFile();
			}
		}
	}

	private void InstanceIsWorking()
	{
		try
		{
			reading = false;
			LaunchProcess();
		}
		catch (Exception)
		{
			FingerprintReader.IsWorkingAnswerReceived(obj: false);
		}
	}

	private void InstanceReadFingerprint()
	{
		try
		{
			reading = true;
			LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
		}
		catch (Exception)
		{
			FingerprintReader.ReadFingerprintDone(obj: false);
		}
	}

	private void LaunchProcess()
	{
		// Probe mode passes the token name plus two empty names, which the program receives as
		// extra spaces in the argument string.
		LaunchProcess("reader.ok", string.Empty, string.Empty);
	}

	private void LaunchProcess(string textFile, string imageFile, string wsqFile)
	{
		NitgenProcess = new Process();
		string text = FileNamesPaths.GetApplicationPath() + "Data/Fingerprint/";
		NitgenProcess.StartInfo.WorkingDirectory = text;
		NitgenProcess.StartInfo.FileName = text + "NitgenProgram.exe";
		NitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
		NitgenProcess.StartInfo.UseShellExecute = false;
		NitgenProcess.StartInfo.CreateNoWindow = true;
		NitgenProcess.EnableRaisingEvents = true;
		// Exited is raised on a worker thread, which is why the handler only sets processExited
		// and the Unity-facing work waits for Update.
		NitgenProcess.Exited += OnProcessExit;
		NitgenProcess.Start();
	}

	private void OnProcessExit(object sender, EventArgs e)
	{
		processExited = true;
	}

	private void GetTokenFile()
	{
		try
		{
			string path = FileNamesPaths.GetApplicationPath() + "Data/Fingerprint/reader.ok";
			bool obj = File.Exists(path);
			FingerprintReader.IsWorkingAnswerReceived(obj);
		}
		catch (Exception)
		{
			FingerprintReader.IsWorkingAnswerReceived(obj: false);
		}
	}

	private void GetFingerprintFiles()
	{
		try
		{
			string text = FileNamesPaths.GetApplicationPath() + "Data/Fingerprint/";
			SocratesFingerprint = File.ReadAllText(text + "fingerText.txt");
			ProSimuladorFingerprint = File.ReadAllText(text + "fingerImage.txt");
			WSQFingerprint = File.ReadAllText(text + "fingerWSQ.txt");
			// The outputs are deleted once read so a later read cannot pick up this capture's
			// files; if any read or delete throws, the catch reports failure.
			File.Delete(text + "fingerText.txt");
			File.Delete(text + "fingerImage.txt");
			File.Delete(text + "fingerWSQ.txt");
			FingerprintReader.ReadFingerprintDone(obj: true);
		}
		catch (Exception)
		{
			FingerprintReader.ReadFingerprintDone(obj: false);
		}
	}
}
