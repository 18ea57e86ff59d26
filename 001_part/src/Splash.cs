/*
 * Prepares game data before the Settings scene: Start loads saved preferences, makes sure every
 * bundled track asset exists as a .trk file in the track directory, then starts GetTrackLists.
 * That coroutine waits for the downloader's list, copies the online, custom and local track names
 * into GUISettingss with underscores turned into spaces, and loads Settings. copyDone is false
 * from Start until just before that load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class Splash : MonoBehaviour {

	public TextAsset[] tracks;
	[System.NonSerialized]
	public static bool copyDone;
	
	public IEnumerator Start () {
    
		copyDone = false;
		LoadPreferences();
		
		// Check to see if we're creating the preferences folder
		var track = new Track();
		if(!Directory.Exists(track.GetDirectoryPath()))
			Directory.CreateDirectory(track.GetDirectoryPath());
		else {
			// Check if files are missing
			var files = Directory.GetFiles(track.GetDirectoryPath(), "*.trk");
			// With 5 bundled tracks and 3 .trk files on disk, the whole folder is deleted and
			// recreated, so all 5 are written again below, not just the 2 missing.
			if(files.Length < tracks.Length) {
				// delete all files to start clean
				Directory.Delete(track.GetDirectoryPath(),true);
				Directory.CreateDirectory(track.GetDirectoryPath());
			}
		}

		for(var i=0;i<tracks.Length;i++) {
			// Check if file exists
			if(!File.Exists(track.GetDirectoryPath() + "/" + tracks[i].name + ".trk")) {
	    		File.WriteAllBytes(track.GetDirectoryPath() + "/" + tracks[i].name + ".trk", tracks[i].bytes);
	    		// Waits a frame after each file written; tracks already on disk are skipped
	    		// without waiting.
	    		yield return null;
			}
		}
		
		// Started rather than yielded on, so Start finishes while the list wait goes on.
		StartCoroutine(GetTrackLists());
		
		yield return null;
	}
	
	public IEnumerator GetTrackLists () {
		
		// Polls every 0.15 seconds until the downloader reports its list loaded.
		while(!TrackDownloader.GetInstance().isListLoaded) {
			yield return new WaitForSeconds(0.15f);
		}
		
		GUISettingss.onlineTrackList = TrackRepository.Instance.TrackList;
			
		var ctrks = TrackRepository.Instance.GetCustomTrackList();
		GUISettingss.customTrackList = new string[ctrks.Length];
		for(var ksi=0;ksi<ctrks.Length;ksi++) {
			// For example "My_Track" is shown as "My Track".
			GUISettingss.customTrackList[ksi] = ctrks[ksi].Replace("_", " ");
		}

		var ktrks = TrackRepository.Instance.GetTrackList();
		GUISettingss.trackList = new string[ktrks.Length];
		for(var csi=0;csi<ktrks.Length;csi++) {
			GUISettingss.trackList[csi] = ktrks[csi].Replace("_", " ");
		}

		// A saved online choice falls back to the originals while the online list is empty (offline).
		if(GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.onlineTrackList.Length == 0)
			GUISettingss.trackType = Track.ORIGINAL_TYPE;

		copyDone = true;
		Application.LoadLevel("Settings");
			
		yield return null;
	}

	/// <summary>
	/// Reads back what GUINavegation.SavePreferences stores, with the same keys and separators.
	/// Nothing is read before the first save, so the defaults stay.
	/// </summary>
	public void LoadPreferences () {
		// The VolumeFX key stands for the whole save: if it is absent, no other key is read.
		if(!PlayerPrefs.HasKey("VolumeFX")) return;
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX");
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG");
		GUISettingss.trackName = PlayerPrefs.GetString("Track");
		GUISettingss.trackType = PlayerPrefs.GetInt("TrackType");
		GUISettingss.selectedTerrain = PlayerPrefs.GetInt("Terrain");
		// Booleans are stored as ints; only 1 reads as true.
		GUISettingss.showShadows = PlayerPrefs.GetInt("ShowShadows") == 1;
		GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions") == 1;
		GUISettingss.nightMode = PlayerPrefs.GetInt("NightMode") == 1;
		GUISettingss.fastRender = PlayerPrefs.GetInt("FastRender") == 1;
		GUISettingss.fasterRender = PlayerPrefs.GetInt("FasterRender") == 1;
		GUISettingss.showNavBar = PlayerPrefs.GetInt("NavigationBar") == 1;
		GUISettingss.showSetBar = PlayerPrefs.GetInt("SettingsBar") == 1;
		GUISettingss.gameMode = PlayerPrefs.GetInt("GameMode");
		GUISettingss.pilot[0] = PlayerPrefs.GetInt("Pilot1");
		GUISettingss.pilot[1] = PlayerPrefs.GetInt("Pilot2");
		GUISettingss.bike[0] = PlayerPrefs.GetInt("Bike1");
		GUISettingss.bike[1] = PlayerPrefs.GetInt("Bike2");
		GUISettingss.riderStyle[0] = PlayerPrefs.GetInt("RiderStyle1");
		GUISettingss.riderStyle[1] = PlayerPrefs.GetInt("RiderStyle2");
		GUISettingss.bikeStyle[0] = PlayerPrefs.GetInt("BikeStyle1");
		GUISettingss.bikeStyle[1] = PlayerPrefs.GetInt("BikeStyle2");
		GUISettingss.trackTimeList = new UnityScript.Lang.Array();
		// Entries are split on U+FFFD and empty pieces dropped, so a missing or empty string gives
		// an empty list.
		foreach(var entry in PlayerPrefs.GetString("TrackTimes").Split('\uFFFD'))
			if(entry.Length > 0) GUISettingss.trackTimeList.Add(entry);
		GUISettingss.ratedTracks = new UnityScript.Lang.Array();
		// Rated tracks are split on newlines, with empty lines dropped the same way.
		foreach(var entry in PlayerPrefs.GetString("RatedTracks").Split('\n'))
			if(entry.Length > 0) GUISettingss.ratedTracks.Add(entry);
	}

}
