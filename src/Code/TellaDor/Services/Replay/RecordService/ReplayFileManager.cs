/*
 * Reads the leading metadata of replay files: an Int32 version, an optional session block and an
 * exercise block, in that fixed order. OpenFile first unpacks files whose path contains "smkrz"
 * into the temp folder and reads that copy, which CloseFile deletes. The AndClose methods return
 * the metadata and release the file. The KeepOpen methods leave Reader positioned right after the
 * exercise block so the caller can read the rest. One file is open at a time, and opening another
 * closes the previous one.
 */
using System.IO;
using TellaDor.Exceptions;
using TellaDor.Services.OdinIntegration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
	public class ReplayFileManager
	{
		[Inject]
		private IErrorHandler errorHandler;
		
		public bool IsOpen { get; private set; }
		public BinaryReader Reader { get; private set; }
		public ReplayVersion Version { get; private set; }
		public SessionInfo Session { get; private set; }
		public ReplayExercise Exercise { get; private set; }
		
		private FileStream stream;
		private string openFile = string.Empty;
		private bool openFileIsTemp;

		public System.Action OnSessionInfoLoaded;
		
		private bool OpenFile(string file)
		{
			// Closing first also deletes the previous temp copy, so the flag and fields set below
			// describe only the new file.
			if (IsOpen)
				CloseFile();
			openFileIsTemp = false;

			if (file.Contains("smkrz"))
			{
				string path = Path.GetTempPath(); // %Temp% on Windows

				int lastIndex = file.LastIndexOfAny(new[] { '\\', '/' }); // the file name after the last separator of either kind
				if (lastIndex == -1)
					lastIndex = file.LastIndexOf(@"/");

				// Keeps the separator and drops the last character: for "C:/r/a.smkrz" lastIndex
				// is 4, and this appends "/a.smkr".
				path += file.Substring(lastIndex, file.Length - lastIndex - 1);
				int result = lzma.LzmaUtilDecode(file, path);
				// A decode result of 1 is the only success value; anything else returns false
				// before any stream is opened.
				if (result != 1)
				{
					Debug.LogError(string.Format("Cannot Open Replay File: {0}. ErrorCode {1}", file, result));
					return false;
				}
				file = path;
				openFileIsTemp = true;
			}
			
			stream = new FileStream(file, FileMode.Open);
			Reader = new BinaryReader(stream);
			IsOpen = true;
			openFile = file;
			return true;
		}

		public bool ReadVersionAndClose(string path, out ReplayVersion version)
		{
			if (!OpenFile(path))
			{
				version = ReplayVersion.v0;
				return false;
			}
			
			version = ReadVersion();
			CloseFile();
			return true;
		}

		public bool ReadHeaderAndClose(string path, out SessionInfo sessionInfo)
		{
			if (!OpenFile(path))
			{
				sessionInfo = new SessionInfo();
				return false;
			}
			try
			{
				ReadVersion();	
				sessionInfo = ReadSessionInfo();
				CloseFile();
				return true;
			}
			catch
			{
				// Any read failure is mapped to an empty SessionInfo and false.
				sessionInfo = new SessionInfo();
				return false;
			}
		}

		public bool ReadExerciseConfigurationAndClose(string path, out ReplayExercise exercise)
		{
			if (!OpenFile(path))
			{
				exercise = new ReplayExercise();
				return false;
			}
			
			ReadVersion();
			ReadSessionInfo();
			exercise = ReadExerciseConfiguration();
			CloseFile();
			return true;
		}

		/// <summary>
		/// Opens a replay file, reads metadata information, and leaves the file open.
		/// </summary>
		/// <param name="path">Path to the replay file.</param>
		/// <param name="Exercise">On success, Exercise will hold the exercise loaded from the replay</param>
		/// <returns>True if successful</returns>
		public bool ReadExerciseConfigurationAndKeepOpen(string path, out ReplayExercise Exercise)
		{
			if (!OpenFile(path))
			{
				Exercise = new ReplayExercise();
				return false;
			}

			Version = ReadVersion();
			Session = ReadSessionInfo();

			// Raised after Session is set but before the exercise block is read, so handlers can
			// rely on Session but not yet on the exercise.
			OnSessionInfoLoaded?.Invoke();
			
			Exercise = ReadExerciseConfiguration();
			
			return true;
		}

		public bool ReadTopFileInformationAndClose(string path, out ReplayTopInformation top)
		{
			top = default(ReplayTopInformation);
			if (!OpenFile(path))
				return false;
			top.version = ReadVersion();
			top.header = ReadSessionInfo();
			top.exercise = ReadExerciseConfiguration();
			CloseFile();
			return true;
		}
		
		public bool SetReaderToObjectsAndKeepOpen(string path)
		{
			if (!OpenFile(path))
				return false;
			Version = ReadVersion();
			Session = ReadSessionInfo();
			Exercise = ReadExerciseConfiguration();
			return true;
		}

		public void CloseFile()
		{
			if (!IsOpen)
				return;
			Session = null;
			Exercise.Destroy();
			Reader.Close();
			stream.Close();
			// Deletion comes after both closes, so the temp copy is no longer held open.
			if (openFileIsTemp)
				File.Delete(openFile);
			openFileIsTemp = false;
			IsOpen = false;
		}
		
		private ReplayVersion ReadVersion()
		{
			return (ReplayVersion) Reader.ReadInt32();
		}
		
		private SessionInfo ReadSessionInfo()
		{
			long streamPos = stream.Position;
			// Peeks a marker: a file without -3 here has no session block, so the position is
			// rewound and the exercise block is read from the same place.
			if (Reader.ReadInt32() != -3)
			{
				stream.Position = streamPos;
				return new SessionInfo();
			}
			return new SessionInfo(Reader.ReadString(), Reader.ReadString(), Reader.ReadString(), Reader.ReadString(),
				Reader.ReadString());
		}

		private ReplayExercise ReadExerciseConfiguration()
		{
			IExerciseTemplate template = new ExerciseTemplate();
			template.Id = Reader.ReadString();
			IExerciseConfiguration conf = new ExerciseConfiguration(template);
			conf.Id = Reader.ReadString();
			conf.Title = Reader.ReadString();
			conf.Description = Reader.ReadString();

			// A zero or negative Int16 count gives an empty dictionary, and a repeated key keeps
			// its last value.
			int parametersLength = Reader.ReadInt16();
			System.Collections.Generic.Dictionary<string, string> parameters =
				new System.Collections.Generic.Dictionary<string, string>();
			for (int i = 0; i < parametersLength; i++)
			{
				string parameter = Reader.ReadString();
				string value = Reader.ReadString();
				parameters[parameter] = value;
			}

			return new ReplayExercise(conf, parameters);
		}
		
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}
    }
}
