/*
 * Records firework launches as timed entries and, during playback, spawns the matching prefab once
 * playback time reaches each entry. Index 0 always holds a placeholder entry, so real entries
 * start at index 1 and latestFrame is the index of the last entry spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordedFirework : MonoBehaviour {
	public Transform[] FireworkSimple;
	public Transform[] FireworkComplete;
	
	private List<FireworkData> frameData;
	private FireworkData tempData;
	private int latestFrame;
	private Transform firework;
	
	public void Start() {
		frameData = new List<FireworkData>();
		frameData.Add(new FireworkData());
		latestFrame = 0;
	}
	
	public void Update() {
		if(Recorder.Instance.IsRestart) {
			frameData.Clear();
			frameData.Add(new FireworkData());
			latestFrame = 0;
		} else if(Recorder.Instance.IsPause) {
			return;
		} else if(Recorder.Instance.IsStopping) {
			latestFrame = 0;
			return;
		} else if(Recorder.Instance.IsPlayback) {
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}
	
	public void RecordData(sbyte fType, Vector3 pos) {
		// While old entries are being trimmed, the earliest real entry at index 1 is dropped once
		// its time is before NewStartTime, and that time is copied onto the placeholder so index 0
		// keeps the earliest remaining time.
		if(Recorder.Instance.ElliminateOldies && frameData.Count > 1 && (frameData[1] as FireworkData).timefr < Recorder.Instance.NewStartTime) {
			frameData[0].timefr = frameData[1].timefr;
			frameData.RemoveAt(1);
		}
		
		
		frameData.Add(new FireworkData(Time.time - Recorder.Instance.StartTime, fType, pos));
	}
	
	private void PlayFrameData(float timefr) {
		// At most one firework spawns per Update, so two entries due at the same time spawn on two
		// consecutive frames; WillPlaySound picks the FireworkComplete prefab over FireworkSimple.
		if(frameData.Count > latestFrame + 1 && timefr >= (frameData[latestFrame+1] as FireworkData).timefr) {
			firework = Recorder.Instance.WillPlaySound ? FireworkComplete[frameData[latestFrame+1].fType] : FireworkSimple[frameData[latestFrame+1].fType];
			latestFrame++;
			Instantiate(firework, new Vector3(frameData[latestFrame].pos[0], frameData[latestFrame].pos[1], frameData[latestFrame].pos[2]), Quaternion.identity);
		}
	}
}
