using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

// The track lists: the online names and "name|author" lines (filled by TrackDownloader, empty
// until the online list arrives) and the names of the original and custom track files.
public class TrackRepository {

	public static readonly TrackRepository Instance = new TrackRepository();

	public string[] TrackList = new string[0];
	public string[] LongTrackList = new string[0];

	public virtual string[] GetTrackList() {
		string folder = Application.persistentDataPath + "/Tracks";
		if (!Directory.Exists(folder)) return new string[0];
		return TrackNames(folder, Track.ORIGINAL_TYPE);
	}

	public virtual string[] GetCustomTrackList() {
		string folder = Application.persistentDataPath + "/Custom";
		Directory.CreateDirectory(folder);
		return TrackNames(folder, Track.CUSTOM_TYPE);
	}

	// The *.trk files of a folder that load, without extension, in ordinal order. A file that does
	// not parse is left out: GUISettingss.UpdateTrackImage locks the menu on a track that fails to load.
	private static string[] TrackNames(string folder, int type) {
		List<string> names = new List<string>();
		foreach (string file in Directory.GetFiles(folder, "*.trk")) {
			Track track = new Track(Path.GetFileNameWithoutExtension(file), type);
			if (type == Track.CUSTOM_TYPE ? track.LoadCustomTrack() : track.LoadTrack()) names.Add(track.trackName);
		}
		names.Sort(StringComparer.Ordinal);
		return names.ToArray();
	}
}
