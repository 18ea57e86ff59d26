/*
 * Records which rider clip played at what time and replays the clips by time during playback.
 * InitScript must run first: it picks Recorder.RiderSounds, or RiderSounds2 when the root name
 * contains 2, and appends an entry with clip -1 at time 0. A clip number below zero stops the
 * source instead of playing a clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class RiderSoundData {
	public float timeFr;
	public sbyte clipNumber;
	
	public RiderSoundData(float timeFr, int clipNumber) {
		this.timeFr = timeFr;
		this.clipNumber = (sbyte) clipNumber;
	}
}

public class RecordedPilotSound : MonoBehaviour {
	
	private List<RiderSoundData> framesData;
	private AudioClip[] clips;
	private int currentClip;
	private AudioSource mySource;
	
	private int latestFrame;
	private int playerNumber;
	private float myVolume;
	
	private bool isPlayback;
	private bool isPlayPaused;
	
	public void InitScript(AudioClip[] clips, float theVolume) {
		playerNumber = (!transform.root.name.Contains("2")) ? 1 : 2;
		
		framesData = (playerNumber == 1) ? Recorder.Instance.RiderSounds : Recorder.Instance.RiderSounds2;
		latestFrame = framesData.Count;
		
		framesData.Add(new RiderSoundData(0.0f, -1));
		
		this.clips = clips;
		mySource = audio;
		myVolume = theVolume;
	}
	
	public void AddFrameData(int cNumber) {
		// While old entries are being trimmed, the oldest real entry at index 1 is dropped and its
		// time is moved onto entry 0.
		if(Recorder.Instance.ElliminateOldies && framesData.Count > 1 && framesData[1].timeFr < Recorder.Instance.NewStartTime) {
			framesData[0].timeFr = framesData[1].timeFr;
			framesData.RemoveAt(1);
		}
		framesData.Add(new RiderSoundData(Time.time - Recorder.Instance.StartTime, cNumber));
	}
	
	public void Update() {
		if(Recorder.Instance.IsPlaybackEnded) {
			mySource.Stop();
			return;
		}
		
		if(Recorder.Instance.IsRestart) {
			
			framesData.Clear();
			framesData.Add(new RiderSoundData(0.0f, -1));
			mySource.Stop();
			latestFrame = 0;
			
			isPlayback = false;
			isPlayPaused = false;
			// Doppler is set back to 0.55 here; playback sets it to 0 while it runs.
			mySource.dopplerLevel = 0.55f;
			
		} else if(Recorder.Instance.IsPause) {
			
			if(mySource.isPlaying) {
				isPlayPaused = true;
			}
			
			return;
			
		} else if(Recorder.Instance.IsStopping) {
			
			latestFrame = 0;
			
			isPlayback = false;
			isPlayPaused = false;
			
			mySource.Stop();
			
		} else if(Recorder.Instance.IsPlayback) {
			if(!isPlayback) {
				// Comienzo la reproducción
				latestFrame = 0;
				mySource.Stop();
				isPlayback = true;
				mySource.dopplerLevel = 0.0f;
			}
			
			// When sound was playing as the pause began, the first playback Update after the pause
			// is skipped.
			if(isPlayPaused) {
				isPlayPaused = false;
				return;
			}
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}
	
	public void PlayFrameData (float timefr) {
		if(!Recorder.Instance.WillPlaySound) {
			return;
		}
		
		// Entries fire one per Update, each once playback time reaches it, and only while
		// Recorder.WillPlaySound is set.
		if(framesData.Count > latestFrame + 1 && timefr >= framesData[latestFrame + 1].timeFr) {
			latestFrame++;
			
			if(framesData[latestFrame].clipNumber < 0) {
				mySource.Stop();
			} else {
				try {
					mySource.PlayOneShot(clips[framesData[latestFrame].clipNumber], myVolume);
				} catch (System.Exception) {
					Debug.Log(framesData[latestFrame].clipNumber);
					Debug.Log(clips.Length);
				}
			}
		}
	}
}
