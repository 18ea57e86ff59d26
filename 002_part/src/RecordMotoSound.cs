using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One engine sound change: whether the engine sound plays, which clip (0 start, 1 running,
/// 2 fade) and where in the clip it starts.
/// </summary>
public class MotoSoundData {
	public float timefr;
	public bool isPlaying;
	public sbyte clip;
	public float clipTime;
	
	public MotoSoundData(float timefr, bool isPlaying, int clip, float clipTime) {
		this.timefr = timefr;
		this.isPlaying = isPlaying;
		this.clip = (sbyte) clip;
		this.clipTime = clipTime;
	}
}

/// <summary>
/// Records the bike's engine sound changes in the recorder's shared list and replays them on the
/// bike's audio source. Index 0 is a silent sentinel that is never played.
/// </summary>
public class RecordMotoSound : MonoBehaviour {
	
	private List<MotoSoundData> framesData;
	private AudioClip[] clips;
	private AudioSource mySource;
	private float myVolume;
	private float pausedTime;
	
	private int latestFrame;
	
	private bool isPlayback;
	private bool isPlayPaused;
	
	public void InitScript(AudioClip start, AudioClip running, AudioClip fade, float volume) {
		// A root name containing "2" selects player 2's shared list.
		framesData = (!transform.root.name.Contains("2")) ? Recorder.Instance.Sounds : Recorder.Instance.Sounds2;
		if(framesData.Count == 0) {
			framesData.Add(new MotoSoundData(0.0f, false, 0, 0.0f));
		}
		latestFrame = 0;
		
		clips = new AudioClip[] { start, running, fade };
		mySource = audio;
		myVolume = volume;
	}
	
	public void AddFrameData(bool playing, int clip, float clipTime) {
		// Changes made while the recorder is not recording would be timed against a stale start.
		if(!Recorder.Instance.IsRecording) {
			return;
		}
		if(Recorder.Instance.ElliminateOldies && framesData.Count > 1 && framesData[1].timefr < Recorder.Instance.NewStartTime) {
			framesData[0].timefr = framesData[1].timefr;
			framesData.RemoveAt(1);
		}
		framesData.Add(new MotoSoundData(Time.time - Recorder.Instance.StartTime, playing, clip, clipTime));
	}
	
	public void Update() {
		if(Recorder.Instance.IsPlaybackEnded) {
			if(isPlayback && mySource.isPlaying) {
				mySource.Stop();
			}
			return;
		}
		
		if(Recorder.Instance.IsRestart) {
			
			framesData.Clear();
			framesData.Add(new MotoSoundData(0.0f, false, 0, 0.0f));
			if(isPlayback) {
				mySource.Stop();
			}
			latestFrame = 0;
			
			isPlayback = false;
			isPlayPaused = false;
			
		} else if(Recorder.Instance.IsPause) {
			
			if(mySource.isPlaying) {
				pausedTime = mySource.time;
				mySource.Pause();
				isPlayPaused = true;
			}
			
		} else if(Recorder.Instance.IsStopping) {
			
			latestFrame = 0;
			
			isPlayback = false;
			isPlayPaused = false;
			
			if(mySource.isPlaying) {
				mySource.Stop();
			}
			mySource.time = 0.0f;
			
		} else if(Recorder.Instance.IsPlayback) {
			if(!isPlayback) {
				latestFrame = 0;
				mySource.Stop();
				isPlayback = true;
				isPlayPaused = false;
			}
			
			// A clip paused with the replay goes on from where it stopped.
			if(isPlayPaused) {
				isPlayPaused = false;
				mySource.Play();
				mySource.time = pausedTime;
			}
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}
	
	public void PlayFrameData(float timefr) {
		if(!Recorder.Instance.WillPlaySound) {
			return;
		}
		
		// At most one change per Update, like the other recorded sounds.
		if(framesData.Count > latestFrame + 1 && timefr >= framesData[latestFrame + 1].timefr) {
			latestFrame++;
			
			if(framesData[latestFrame].isPlaying) {
				mySource.clip = clips[framesData[latestFrame].clip];
				mySource.volume = myVolume;
				mySource.Play();
				mySource.time = framesData[latestFrame].clipTime;
			} else if(mySource.isPlaying) {
				mySource.Stop();
			}
		}
	}
}
