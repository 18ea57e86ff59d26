using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the game scene: loads the selected track, builds the terrain and its obstacles around it,
/// places the bike at the start line, counts down and starts the recorder. Restarts the run and
/// prepares the replay for GameGUI.
/// </summary>
[Serializable]
public class LevelControl : MonoBehaviour
{
	public GameObject bike;

	public TerrainControl terrainControl;

	private GameObject myBike;

	private Vector3 startPosition;

	private Quaternion startRotation;

	public virtual IEnumerator Start()
	{
		GUISettingss.isEndReached = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isPilot2Crashed = false;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.canPlay = false;
		GUISettingss.isOnReplay = false;
		GUISettingss.isTrackOfNewVersion = false;
		EndSensor.winner = 0;
		// One frame passes first, so every terrain's Start has run before the terrain is built.
		yield return null;
		Track track = new Track(GUISettingss.trackName.Replace(" ", "_"), GUISettingss.trackType);
		bool isLoaded;
		if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			// The Settings screen saved the downloaded track before starting the game.
			isLoaded = track.LoadOfflineTrack();
		}
		else if (GUISettingss.trackType == Track.CUSTOM_TYPE)
		{
			isLoaded = track.LoadCustomTrack();
		}
		else
		{
			isLoaded = track.LoadTrack();
		}
		if (!isLoaded)
		{
			Application.LoadLevel("Settings");
			yield break;
		}
		if (track.version > Track.VERSION)
		{
			GUISettingss.isTrackOfNewVersion = true;
			yield break;
		}
		GUISettingss.currentTrackPoints = track.points;
		startPosition = track.points[0];
		startRotation = bike.transform.rotation;
		GameObject.Find("StartPoint").transform.position = startPosition;
		GameObject.Find("EndPoint").transform.position = track.points[track.points.Length - 1];
		terrainControl.ActivateTerrain(GUISettingss.selectedTerrain);
		if (track.obstacles != null)
		{
			GameObject[] terrainObjects = terrainControl.GetTerrainObjects();
			for (int i = 0; i < track.obstacles.Length; i++)
			{
				TrackObstacle obstacle = track.obstacles[i];
				GameObject placed = (GameObject)UnityEngine.Object.Instantiate(terrainObjects[obstacle.trackID], new Vector3(obstacle.position[0], obstacle.position[1], obstacle.position[2]), Quaternion.Euler(obstacle.rotation[0], obstacle.rotation[1], obstacle.rotation[2]));
				placed.transform.localScale = new Vector3(obstacle.scale, obstacle.scale, obstacle.scale);
				placed.name = obstacle.name;
				if (placed.renderer != null)
				{
					placed.renderer.material = terrainControl.GetMaterial();
				}
			}
		}
		myBike = (GameObject)UnityEngine.Object.Instantiate(bike, startPosition, startRotation);
		GUISettingss.checkpoints = new UnityScript.Lang.Array();
		GUISettingss.checkpoint = startPosition;
		GUISettingss.checkpointR = startRotation;
		// GameGUI shows the track name, then "Ready" after 12 seconds, then "GO" once the camera is
		// ready.
		yield return new WaitForSeconds(18);
		GUISettingss.isCameraReady = true;
		GUISettingss.isPlayStarted = true;
		GUISettingss.canPlay = true;
		Recorder.Instance.StartRecording();
	}

	public virtual IEnumerator RestartLevel()
	{
		Recorder.Instance.SetRestart();
		// The bike is put back at the start as a new copy of its template: broken joints, the
		// crashed rider, the engine and idle sound states and the bike's recorded list all start
		// anew, as they do for a respawned recorded object.
		if (myBike != null)
		{
			UnityEngine.Object.Destroy(myBike);
			myBike = (GameObject)UnityEngine.Object.Instantiate(bike, startPosition, startRotation);
		}
		GUISettingss.isEndReached = false;
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isPilot2Crashed = false;
		GUISettingss.isOnReplay = false;
		EndSensor.winner = 0;
		// The recorded components see the restart flag for one frame before recording starts again.
		yield return null;
		Recorder.Instance.StartRecording();
	}

	public virtual IEnumerator PrepareForReplay()
	{
		Recorder.Instance.StopRecording();
		yield return null;
	}
}
