using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

// A track: its line of points, its obstacles, its landscape and its preview image.
// The file (<name>.trk, UTF-8) holds one key=value a line, numbers in invariant culture:
//   version=1
//   author=quabeTix
//   terrain=0
//   point=-2000,0,0                                 (x,y,z; at least 2, in order)
//   obstacle=Rock|0|true|100,50,0|0,0,15|50         (name|trackID|isDynamic|position|rotation|scale)
//   image=<base64 PNG, 200x150>
// Blank lines and unknown keys are skipped. Originals live in <persistentDataPath>/Tracks,
// custom tracks in Custom and saved downloads in Online.
public class Track {

	public const int ORIGINAL_TYPE = 0;
	public const int ONLINE_TYPE = 1;
	public const int CUSTOM_TYPE = 2;
	// The newest file version this game reads; a newer file still loads.
	public const int VERSION = 1;

	public string trackName;
	public int trackType;
	public string author;
	public byte[] imageData;
	public int terrainIndex;
	public int version;
	public Vector3[] points;
	public TrackObstacle[] obstacles;

	// The downloaded file text of an online track.
	private string data;

	public Track() : this(string.Empty, ORIGINAL_TYPE) {
	}

	public Track(string name, int type) {
		trackName = name;
		trackType = type;
		author = string.Empty;
		points = new Vector3[0];
		obstacles = new TrackObstacle[0];
	}

	public Track(string name, string data) : this(name, ONLINE_TYPE) {
		this.data = data;
	}

	public virtual string GetDirectoryPath() {
		return FolderPath("Tracks");
	}

	public virtual bool LoadTrack() {
		return LoadFile("Tracks");
	}

	public virtual bool LoadCustomTrack() {
		return LoadFile("Custom");
	}

	public virtual bool LoadOfflineTrack() {
		return LoadFile("Online");
	}

	public virtual bool LoadOnlineTrack() {
		return Parse(data);
	}

	// Keeps the downloaded file in Online/<trackName>.trk for LoadOfflineTrack.
	public virtual void SaveOnlineTrack() {
		if (data == null) return;
		Directory.CreateDirectory(FolderPath("Online"));
		File.WriteAllText(FolderPath("Online") + "/" + trackName + ".trk", data, new UTF8Encoding(false));
	}

	private static string FolderPath(string folder) {
		return Application.persistentDataPath + "/" + folder;
	}

	private bool LoadFile(string folder) {
		string path = FolderPath(folder) + "/" + trackName + ".trk";
		if (!File.Exists(path)) return false;
		string text;
		try {
			text = File.ReadAllText(path, Encoding.UTF8);
		} catch (IOException) {
			return false;
		} catch (UnauthorizedAccessException) {
			return false;
		}
		return Parse(text);
	}

	// Reads a whole file; the fields change only when all of it is valid.
	private bool Parse(string text) {
		if (text == null) return false;

		int newVersion = -1;
		string newAuthor = null;
		int newTerrain = -1;
		byte[] newImage = null;
		List<Vector3> newPoints = new List<Vector3>();
		List<TrackObstacle> newObstacles = new List<TrackObstacle>();

		foreach (string rawLine in text.Split('\n')) {
			string line = rawLine.Trim();
			if (line.Length == 0) continue;
			int eq = line.IndexOf('=');
			if (eq < 1) return false;
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();

			switch (key) {
				case "version":
					if (!ParseInt(value, out newVersion) || newVersion < 1) return false;
					break;
				case "author":
					newAuthor = value;
					break;
				case "terrain":
					// The four landscapes of TerrainControl, 0..3.
					if (!ParseInt(value, out newTerrain) || newTerrain < 0 || newTerrain > 3) return false;
					break;
				case "point":
					Vector3 point;
					if (!ParseVector(value, out point)) return false;
					newPoints.Add(point);
					break;
				case "obstacle":
					TrackObstacle obstacle = ParseObstacle(value);
					if (obstacle == null) return false;
					newObstacles.Add(obstacle);
					break;
				case "image":
					try {
						newImage = Convert.FromBase64String(value);
					} catch (FormatException) {
						return false;
					}
					if (newImage.Length == 0) return false;
					break;
			}
		}

		if (newVersion < 1 || newAuthor == null || newTerrain < 0 || newImage == null || newPoints.Count < 2) return false;

		version = newVersion;
		author = newAuthor;
		terrainIndex = newTerrain;
		imageData = newImage;
		points = newPoints.ToArray();
		obstacles = newObstacles.ToArray();
		return true;
	}

	// name|trackID|isDynamic|px,py,pz|rx,ry,rz|scale, or null.
	private static TrackObstacle ParseObstacle(string value) {
		string[] parts = value.Split('|');
		if (parts.Length != 6 || parts[0].Trim().Length == 0) return null;
		int id;
		bool isDynamic;
		Vector3 position, rotation;
		float scale;
		if (!ParseInt(parts[1], out id) || id < 0) return null;
		if (!bool.TryParse(parts[2].Trim(), out isDynamic)) return null;
		if (!ParseVector(parts[3], out position) || !ParseVector(parts[4], out rotation)) return null;
		if (!ParseFloat(parts[5], out scale)) return null;

		TrackObstacle obstacle = new TrackObstacle(parts[0].Trim(), id);
		obstacle.isDynamic = isDynamic;
		obstacle.position = new float[] { position.x, position.y, position.z };
		obstacle.rotation = new float[] { rotation.x, rotation.y, rotation.z };
		obstacle.scale = scale;
		return obstacle;
	}

	private static bool ParseVector(string value, out Vector3 v) {
		v = Vector3.zero;
		string[] parts = value.Split(',');
		float x, y, z;
		if (parts.Length != 3 || !ParseFloat(parts[0], out x) || !ParseFloat(parts[1], out y) || !ParseFloat(parts[2], out z)) return false;
		v = new Vector3(x, y, z);
		return true;
	}

	private static bool ParseFloat(string value, out float f) {
		return float.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) && !float.IsNaN(f) && !float.IsInfinity(f);
	}

	private static bool ParseInt(string value, out int i) {
		return int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
	}
}
