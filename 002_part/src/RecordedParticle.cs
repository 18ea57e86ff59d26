/*
 * Records a bike particle emitter's emit flag, its local x velocity and whether the rear wheel's
 * AudioSource is playing, and replays them during playback. The component works only in the scene
 * named Game; in any other scene, Start and Update return at once. The sample list lives in
 * Recorder.ParticleTable, keyed by object name with a _2 suffix under the Moto2 root, so instances
 * with the same key share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleRecordData {
	public float timefr;
	public bool isEmitting;
	public float pVel;
	public bool isPlayingSound;
	
	public ParticleRecordData() {
		
	}
}

public class RecordedParticle : MonoBehaviour {
	
	public ParticleEmitter bikeParticleEmitter;
	public bool willPlaySound;
	
	private bool isRecording;
	private bool isPlayback;
	
	private List<ParticleRecordData> framesData;
	private ParticleRecordData tempData;
	private int latestFrame;
	
	private float v1, v2, t;
	private Vector3 newVel;
	private float tempVel;
	
	private bool isInGame;
	
	private AudioSource myAudio;
	
	public void Start() {
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if(!isInGame) {
			return;
		}
		
		string pName = gameObject.name;
		if(transform.root.name.Equals("Moto2")) {
			pName += "_2";
		}
		
		if(!Recorder.Instance.ParticleTable.ContainsKey(pName)) {
			Recorder.Instance.ParticleTable[pName] = new List<ParticleRecordData>();
		}
		
		framesData = Recorder.Instance.ParticleTable[pName];
		latestFrame = framesData.Count;
		
		// Start expects the parent to have a child named RearWheel that carries the AudioSource.
		myAudio = transform.parent.Find("RearWheel").gameObject.GetComponent<AudioSource>();
		
		enabled = isInGame;
	}
	
	public void Update() {
		if(!isInGame) {
			return;
		}
		
		if(Recorder.Instance.IsRestart) {
			isRecording = false;
			isPlayback = false;
			framesData.Clear();
			latestFrame = 0;
			
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
		} else if(Recorder.Instance.IsPause) {
			// Pause disables the emitter and pauses the sound; the next playback Update turns the
			// emitter back on.
			bikeParticleEmitter.enabled = false;
			if(myAudio.isPlaying) {
				myAudio.Pause();
			}
		} else if(Recorder.Instance.IsStopping) {
			isPlayback = false;
			latestFrame = 0;
			// Sample 0, when there is one, sets the emitter back to its first state.
			if(framesData.Count > 0) {
				// The local velocity is rebuilt with the recorded x, a y of 15 and a z of 0.
				bikeParticleEmitter.emit = (framesData[0] as ParticleRecordData).isEmitting;
				bikeParticleEmitter.localVelocity = new Vector3((framesData[0] as ParticleRecordData).pVel, 15.0f, 0.0f);
			}
			
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
			
			myAudio.Stop();
		} else if(Recorder.Instance.IsPlayback) {
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
			
			// Each playback starts once from sample 0, with the emitter seeded from the first
			// sample.
			if(!isPlayback) {
				// Inicializar la reproducción
				isPlayback = true;
				latestFrame = 0;
				if(framesData.Count > 0) {
					bikeParticleEmitter.emit = (framesData[0] as ParticleRecordData).isEmitting;
					bikeParticleEmitter.localVelocity = new Vector3((framesData[0] as ParticleRecordData).pVel, 15.0f, 0.0f);
				}
			}
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		} else if(Recorder.Instance.IsRecording) {
			if(latestFrame < Recorder.Instance.CurrentFrame) {
				// While old samples are being trimmed, at most one sample older than NewStartTime
				// is removed for each sample recorded.
				if(Recorder.Instance.ElliminateOldies && framesData.Count > 0 && (framesData[0] as ParticleRecordData).timefr < Recorder.Instance.NewStartTime) {
					framesData.RemoveAt(0);
				}
				
				RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
			}
		}
	}
	
	public void RecordTimeFrame (float timefr) {
		// The first call only arms recording, so nothing is stored for the frame on which
		// recording starts.
		if(!isRecording) {
			isRecording = true;
		} else if(isRecording) {
			tempData = new ParticleRecordData();
			tempData.timefr = timefr;
			tempData.isEmitting = bikeParticleEmitter.emit;
			tempData.pVel = bikeParticleEmitter.localVelocity.x;
			
			tempData.isPlayingSound = myAudio.isPlaying;
			
			framesData.Add(tempData);
			latestFrame++;
		}
	}
	
	public void PlayFrameData(float timefr) {
		if(framesData.Count > latestFrame && timefr >= (framesData[latestFrame] as ParticleRecordData).timefr) {
			latestFrame++;
        }
		
		if(framesData.Count > latestFrame) {
			if(latestFrame == 0) {
				v1 = timefr;
				v2 = (framesData[latestFrame] as ParticleRecordData).timefr;
			} else {
	            v1 = timefr - (framesData[latestFrame-1] as ParticleRecordData).timefr;
	            v2 = (framesData[latestFrame] as ParticleRecordData).timefr - (framesData[latestFrame-1] as ParticleRecordData).timefr;
			}
			
            // t is the elapsed part of the current sample gap, times 0.9. For example, samples at
            // 2.0 and 2.4 and a time of 2.2 give t = 0.5 * 0.9 = 0.45, which moves the x velocity
            // 45% of the way to the next value.
            t = v1/v2*0.9f;
			
			bikeParticleEmitter.emit = (framesData[latestFrame] as ParticleRecordData).isEmitting;
			
			// Sound starts only if the target sample had sound playing and Recorder.WillPlaySound
			// is set; it stops whenever the target sample had no sound.
			if((framesData[latestFrame] as ParticleRecordData).isPlayingSound && !myAudio.isPlaying && Recorder.Instance.WillPlaySound) {
				myAudio.Play();
			} else if(!(framesData[latestFrame] as ParticleRecordData).isPlayingSound && myAudio.isPlaying) {
				myAudio.Stop();
			}
			
			tempVel = bikeParticleEmitter.localVelocity.x;
			tempVel = Mathf.Lerp(tempVel, (framesData[latestFrame] as ParticleRecordData).pVel, t);
			bikeParticleEmitter.localVelocity = new Vector3(tempVel, 15.0f, 0.0f);
		} else {
			// Once the samples are used up, sound and emission are switched off.
			myAudio.Stop();
			bikeParticleEmitter.emit = false;
		}
	}
}
