using UnityEngine;
using System;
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
		return TrackNames(folder);
	}

	public virtual string[] GetCustomTrackList() {
		string folder = Application.persistentDataPath + "/Custom";
		Directory.CreateDirectory(folder);
		return TrackNames(folder);
	}

	// The *.trk files of a folder, without extension, in ordinal order.
	private static string[] TrackNames(string folder) {
		string[] files = Directory.GetFiles(folder, "*.trk");
		string[] names = new string[files.Length];
		for (int i = 0; i < files.Length; i++) names[i] = Path.GetFileNameWithoutExtension(files[i]);
		Array.Sort(names, StringComparer.Ordinal);
		return names;
	}
}
