using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Fetches the online track list (at start) and single online tracks from the track server.
// GetInstance creates it on first use, on its own object that survives scene loads.
[System.Serializable]
public class TrackDownloader : MonoBehaviour {

	private const string serverUrl = "http://www.trackserver.example/Motorbike/";

	private static TrackDownloader instance;

	// True once the list request has ended, whether it worked or not.
	public bool isListLoaded;
	public bool isTrackLoaded;
	public bool errorLoading;
	// The file text of the last downloaded track.
	public string trackData;

	public static TrackDownloader GetInstance() {
		if (instance == null) {
			GameObject go = new GameObject("TrackDownloader");
			DontDestroyOnLoad(go);
			instance = (TrackDownloader)go.AddComponent(typeof(TrackDownloader));
		}
		return instance;
	}

	// Downloads the list of "name|author" lines into TrackRepository.Instance.
	public virtual IEnumerator Start() {
		isListLoaded = false;
		WWW www = new WWW(serverUrl + "tracklist.txt");
		yield return www;

		List<string> names = new List<string>();
		List<string> lines = new List<string>();
		if (string.IsNullOrEmpty(www.error)) {
			foreach (string rawLine in www.text.Split('\n')) {
				string line = rawLine.Trim();
				if (line.Length == 0) continue;
				names.Add(line.Split('|')[0].Trim());
				lines.Add(line);
			}
		}
		TrackRepository.Instance.TrackList = names.ToArray();
		TrackRepository.Instance.LongTrackList = lines.ToArray();
		isListLoaded = true;
	}

	// Downloads tracks/<name>.trk into trackData and sets isTrackLoaded, or errorLoading.
	public virtual IEnumerator DownloadTrack(string name) {
		isTrackLoaded = false;
		errorLoading = false;
		WWW www = new WWW(serverUrl + "tracks/" + name + ".trk");
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			errorLoading = true;
		} else {
			trackData = www.text;
			isTrackLoaded = true;
		}
	}
}
