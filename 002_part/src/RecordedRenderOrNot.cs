/*
 * Records timed on and off states for a renderer and, during playback, switches the renderer to
 * each state once playback time reaches it. InitScript must run before Update. Index 0 holds a
 * false entry at time 0, so recorded states start at index 1, and trimming keeps that entry while
 * moving the earliest time onto it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BooleanData {
	public float timefr;
	public bool state;
	
	public BooleanData(float timefr, bool state) {
		this.timefr = timefr;
		this.state = state;
	}
}

public class RecordedRenderOrNot : MonoBehaviour {
	
	private List<BooleanData> frameData;
	private BooleanData tempData;
	private int latestFrame;
	
	private Renderer myRenderer;
	
	public void Update() {
		if(Recorder.Instance.IsRestart) {
			
			frameData.Clear();
			frameData.Add(new BooleanData(0.0f, false));
			latestFrame = 0;
			
		} else if(Recorder.Instance.IsPause) {
			
			return;
			
		} else if(Recorder.Instance.IsStopping) {
			
			latestFrame = 0;
			// Stopping hides the renderer until playback reaches a recorded true state.
			myRenderer.enabled = false;
			
		} else if(Recorder.Instance.IsPlayback) {
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
			
		}
	}
	
	public void InitScript () {
		frameData = new List<BooleanData>();
		frameData.Add(new BooleanData(0.0f, false));
		latestFrame = 0;
		
		myRenderer = renderer;
	}
	
	public void RecordShowData(float timefr, bool state) {
		if(Recorder.Instance.ElliminateOldies && frameData.Count > 1 && frameData[1].timefr < Recorder.Instance.NewStartTime) {
			frameData[0].timefr = frameData[1].timefr;
			frameData.RemoveAt(1);
		}
		
		tempData = new BooleanData(timefr, state);
		frameData.Add(tempData);
	}
	
	private void PlayFrameData(float timefr) {
		// At most one state change is applied per Update, even if several entries are already due.
		if(frameData.Count > latestFrame + 1 && timefr >= (frameData[latestFrame+1] as BooleanData).timefr) {
			latestFrame++;
			myRenderer.enabled = frameData[latestFrame].state;
		}
	}
}
