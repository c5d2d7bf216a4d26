/*
 * Closes the shared logger, then renames each leftover .tmplog file in the temporary log folder to
 * .smklog and moves it into a relative "Temp" directory. The action then finishes.
 */
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using System.IO;
using TellaDor.Log;
using System.Collections.Generic;
using System;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Log")]
	public class CloseLogAction : FsmStateAction {

		public override void OnEnter()
		{
			base.OnEnter();

			IExtendedLogger logger = LogManager.Instance.GetLogger();
			logger.CloseLogger();

			CloseOldLogFiles();
			Finish();
		}

		// Cerramos los ficheros que siguen estan en el directorio temporal
		void CloseOldLogFiles()
        {
			string logPath = FileLogHandler.TempLogPath();
			string savedDir = "Temp";

			DirectoryInfo dir = new DirectoryInfo(logPath);
			List<FileInfo> lfiles = new List<FileInfo>();

			// If listing the folder throws an IOException, the list stays empty and nothing is
			// moved.
			try
			{
				lfiles.AddRange(dir.GetFiles("*.tmplog"));
			}
			catch (IOException)
			{
			}

			foreach (var file in lfiles)
			{

				// For example, "a.tmplog" becomes "Temp\a.smklog".
				string dest = savedDir + "\\" + file.Name.Replace("tmplog", "smklog");

				try
				{
					// A move that fails with an IOException is skipped, and the file stays where
					// it was.
					File.Move(file.FullName, dest);
				}
				catch (IOException)
				{
				}
			}

		}
	}
}
