/*
 * Shows download buttons for a telemetry file, a replay file and a plain file link, and runs a
 * modal progress popup while a telemetry or replay download is under way. ShowDownloadButtons
 * stores the three URLs and shows only the buttons whose URL is non-empty. Clicking telemetry or
 * replay starts a WWW request and a coroutine that opens the popup, copies progress into the
 * scrollbar every 0.1 s, then writes the bytes into a fixed local folder. While the popup is open
 * the buttons and the browser image take no input; HidePopup restores them, and the two events
 * report each change of popup state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Diagnostics;

namespace TellaDor.HUD
{
	public class BrowserPopup : MonoBehaviour
	{
		public Button telemetryButton;
		public Button replayButton;
		public Button openFileButton;
		public RawImage browserRender;

		public CanvasGroup downloadPopup;
		public Scrollbar ProgressBarDownloading;
		public GameObject DownloadCompletedPanel;
		public GameObject DownloadingPanel;

		public Button openFolder;
		public Button cancelDownload;
		public Button closePopup;

		/// <summary>
		/// Raised at the end of ShowDownloadPopup. CloseDownloadPopup is raised at the end of
		/// HidePopup, which Start also calls once.
		/// </summary>
		public event Action OpenDownloadPopup;
		public event Action CloseDownloadPopup;

		private String _telemetryURL;
		private String _replayURL;
		private String _openFileURL;
		/// <summary>
		/// Downloads are written here; the folder is created on demand before each write, and
		/// OpenFolder opens it with the slashes turned into backslashes.
		/// </summary>
		private const string _folderPath = "C:/Telemetry";

		/// <summary>
		/// Both hide calls run before any listener is attached, so the scene starts with no
		/// download buttons and with a transparent popup that blocks nothing.
		/// </summary>
		private void Start ()
		{
			HideDownloadButtons ();
			HidePopup ();
			telemetryButton.onClick.AddListener (DownloadTelemetry);
			replayButton.onClick.AddListener (DownloadReplay);
			openFileButton.onClick.AddListener (OpenFile);
			closePopup.onClick.AddListener (HidePopup);
			openFolder.onClick.AddListener (OpenFolder);
			cancelDownload.onClick.AddListener (CancelDownload);
		}

		/// <summary>
		/// Opens the last URL given to ShowDownloadButtons through Application.OpenURL, with no
		/// popup and no progress bar.
		/// </summary>
		private void OpenFile ()
		{
			Application.OpenURL (_openFileURL);
		}

		private void OnDestroy ()
		{
			// Stops a running download coroutine so it makes no further UI changes after this
			// object is destroyed.
			StopAllCoroutines ();
		}

		public void HideDownloadButtons ()
		{
			telemetryButton.gameObject.SetActive (false);
			replayButton.gameObject.SetActive (false);
			openFileButton.gameObject.SetActive (false);
		}

		private void HidePopup ()
		{
			downloadPopup.alpha = 0;
			downloadPopup.interactable = false;
			downloadPopup.blocksRaycasts = false;
			telemetryButton.interactable = true;
			replayButton.interactable = true;
			openFileButton.interactable = true;
			browserRender.raycastTarget = true;
			if (CloseDownloadPopup != null)
				CloseDownloadPopup ();
		}

		private void CancelDownload ()
		{
			// Stopping the coroutine before it reaches the write step means a cancelled download
			// leaves no file behind.
			StopAllCoroutines ();
			HidePopup ();
		}

		public void ShowDownloadButtons (string telemetryURL, string replayURL, string fileURL)
		{
			_telemetryURL = telemetryURL;
			_replayURL = replayURL;
			_openFileURL = fileURL;
			// Calling Equals on a null URL throws, so callers pass string.Empty to hide a button.
			telemetryButton.gameObject.SetActive (!telemetryURL.Equals (string.Empty));
			replayButton.gameObject.SetActive (!replayURL.Equals (string.Empty));
			openFileButton.gameObject.SetActive (!fileURL.Equals (string.Empty));
		}

		public void ShowDownloadPopup ()
		{
			// Blocking raycasts and disabling the buttons and browserRender keeps a second
			// download from starting underneath the popup.
			downloadPopup.alpha = 1;
			downloadPopup.interactable = true;
			downloadPopup.blocksRaycasts = true;
			telemetryButton.interactable = false;
			replayButton.interactable = false;
			openFileButton.interactable = false;
			browserRender.raycastTarget = false;
			if (OpenDownloadPopup != null)
				OpenDownloadPopup ();
			// Resets the bar and panels because an earlier download may have left the completed
			// panel showing.
			ProgressBarDownloading.size = 0f;
			DownloadingPanel.gameObject.SetActive (true);
			DownloadCompletedPanel.gameObject.SetActive (false);
		}

		private void DownloadReplay ()
		{
			// The request starts as soon as the WWW is created; the coroutine only waits on it.
			WWW www = new WWW (_replayURL);
			StartCoroutine (WaitForReplayRequest (www));
		}

		private void DownloadTelemetry ()
		{
			WWW www = new WWW (_telemetryURL);
			StartCoroutine (WaitForTelemetryRequest (www));
		}

		private IEnumerator WaitForTelemetryRequest (WWW www)
		{
			ShowDownloadPopup ();
			while (www.progress < 1) {
				ProgressBarDownloading.size = www.progress;
				yield return new WaitForSeconds (0.1f);
			}
			ProgressBarDownloading.size = 1f;
			// Yielding the WWW waits until the request has finished, so error and bytes are
			// complete.
			yield return www;
			if (www.error == null) {
				DownloadingPanel.gameObject.SetActive (false);
				DownloadCompletedPanel.gameObject.SetActive (true);
				String fileName = _telemetryURL;
				// The file name runs from the base marker through the extension and drops anything
				// after it. Example: marker at index 10 and ".smkt" at index 30 give endIndex 35
				// and a name of the 25 characters from 10 to 34. Without the marker the fixed
				// default name is used, so such downloads replace each other.
				int startIndex = fileName.IndexOf (TellaDor.Services.RemoteFile.RemoteFileConstants.TELEMETRY_FILE_BASE);
				if (startIndex >= 0) {
					int endIndex = fileName.IndexOf (".smkt", startIndex) + ".smkt".Length;
					if (endIndex >= 0) {
						fileName = fileName.Substring (startIndex, endIndex - startIndex);
					}
				} else
					fileName = "telemetry.smkt";
				String file = Path.Combine (_folderPath, fileName);
				// Only an IOException is caught and printed to the console; the completed panel
				// stays visible either way.
				try {
					if (!Directory.Exists (_folderPath))
						Directory.CreateDirectory (_folderPath);

					var bytes = www.bytes;
					File.WriteAllBytes (file, bytes);
					bytes = null;
				} catch (IOException ex) {
					Console.WriteLine (ex.Message);
				}

				fileName = null;
				file = null;

			} else {
				// On error the downloading panel stays up with a full bar until the user closes or
				// cancels.
				UnityEngine.Debug.Log ("WWW Error: " + www.error);
			}
		}

		/// <summary>
		/// Same flow as the telemetry download, using the replay base marker, the ".smkrz"
		/// extension and "replay.smkrz" as the default name.
		/// </summary>
		private IEnumerator WaitForReplayRequest (WWW www)
		{
			ShowDownloadPopup ();
			while (www.progress < 1) {
				ProgressBarDownloading.size = www.progress;
				yield return new WaitForSeconds (0.1f);
			}
			ProgressBarDownloading.size = 1f;
			yield return www;
			if (www.error == null) {
				DownloadingPanel.gameObject.SetActive (false);
				DownloadCompletedPanel.gameObject.SetActive (true);
				String fileName = _replayURL;
				int startIndex = fileName.IndexOf (TellaDor.Services.RemoteFile.RemoteFileConstants.REPLAY_FILE_BASE);
				if (startIndex >= 0) {
					int endIndex = fileName.IndexOf (".smkrz", startIndex) + ".smkrz".Length;
					if (endIndex >= 0) {
						fileName = fileName.Substring (startIndex, endIndex - startIndex);
					}
				} else
					fileName = "replay.smkrz";
				String file = Path.Combine (_folderPath, fileName);
				try {
					if (!Directory.Exists (_folderPath))
						Directory.CreateDirectory (_folderPath);

					var bytes = www.bytes;
					File.WriteAllBytes (file, bytes);
					bytes = null;
				} catch (IOException ex) {
					Console.WriteLine (ex.Message);
				}

				fileName = null;
				file = null;
			} else {
				UnityEngine.Debug.Log ("WWW Error: " + www.error);
			}
		}

		private void OpenFolder ()
		{
			// Starts Explorer on the download folder and does not wait for it to exit.
			Process windowsExplorerProcess = new Process ();
			windowsExplorerProcess.StartInfo = new ProcessStartInfo ("explorer.exe");
			windowsExplorerProcess.StartInfo.Arguments = _folderPath.Replace ("/", "\\");
			windowsExplorerProcess.StartInfo.CreateNoWindow = false;
			windowsExplorerProcess.Start ();
		}
	}
}
