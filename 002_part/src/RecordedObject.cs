/*
 * Records an object's position and rotation as timed samples while the Recorder is recording, and
 * moves the object along them during playback. StartList must run before Update, because it picks
 * the sample list, the transform and the controlling script. Respawnable objects share their list
 * through Recorder.MainTable, keyed by object name, so a new instance continues the same
 * recording; other objects keep a private list. Update acts on the first Recorder state that is
 * set, checked in the order restart, pause, stopping, playback, recording.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordData {
	public float timefr;
	public float[] dataPos;
	public float[] dataRot;
	
	public RecordData() {
		
	}
}

public class RecordedObject : MonoBehaviour {
	
	private bool isRecording;
	
	private List<RecordData> framesData;
	private RecordData tempData;
	private Transform obj;
	private int latestFrame;
	
	private Vector3 destPos;
	private Quaternion destRot;
	
	private float v1, v2, t;
	
	private MonoBehaviour theScript;
	private GameObject theObj;
	
	private bool deleteParent;
	private bool wasDone;
	private float factor;
	
	private bool canRespawn;
	
	public void StartList(float factor, string scriptName, bool deleteParent, bool canRespawn) {
		this.canRespawn = canRespawn;
		
		string fname = gameObject.name;
		// Objects whose root is Moto2, or whose root name contains Static(Clone)2, get a _2
		// suffix, so their MainTable key differs from a same-named object under another root.
		if(transform.root.name.Equals("Moto2") || transform.root.name.Contains("Static(Clone)2")) {
			fname += "_2";
		}
		
		if(canRespawn) {
			if(!Recorder.Instance.MainTable.ContainsKey(fname)) {
				Recorder.Instance.MainTable[fname] = new List<RecordData>();
			}
			framesData = Recorder.Instance.MainTable[fname];
			// Starting at the end of a shared list makes new samples append after the samples
			// already stored under that key.
			latestFrame = framesData.Count;
		} else {
			framesData = new List<RecordData>();
			latestFrame = 0;
		}
		
		obj = transform;
		
		this.factor = factor;
		// For an object named Obstacle, the parent's script is the one that playback disables and
		// restart turns back on.
		theObj = (gameObject.name.Equals("Obstacle")) ? obj.parent.gameObject : gameObject;
		theScript = theObj.GetComponent(scriptName) as MonoBehaviour;
		
		this.deleteParent = deleteParent;
	}
	
	public void Update () {
		if(Recorder.Instance.IsRestart) {
			isRecording = false;
			
			if(!canRespawn) {
				framesData.Clear();
			}
			latestFrame = 0;
			
			// A disabled script means playback took control; restart hands physics and the script
			// back, and the next playback takes control again.
			wasDone = false;
			if(!theScript.enabled) {
				if(obj.rigidbody) {
					obj.rigidbody.isKinematic = false;
					obj.rigidbody.useGravity = true;
				}
				
				theScript.enabled = true;
				if(deleteParent) {
					Destroy(gameObject);
				}
			}
			if(gameObject.name.Contains("ForkR") && obj.parent == null) {
				Destroy(gameObject);
			}
		} else if(Recorder.Instance.IsPause) {
			return;
		} else if(Recorder.Instance.IsStopping) {
			latestFrame = 0;
			
			if(gameObject.name.StartsWith("S_")) {
				Destroy(gameObject);
			}
			
			if(deleteParent && obj != null) {
				obj.parent = null;
			}
			
			if(obj != null && framesData != null && framesData.Count > 0) {
				obj.position = new Vector3((framesData[0] as RecordData).dataPos[0], (framesData[0] as RecordData).dataPos[1], (framesData[0] as RecordData).dataPos[2]);
	            obj.rotation = new Quaternion((framesData[0] as RecordData).dataRot[0], (framesData[0] as RecordData).dataRot[1], (framesData[0] as RecordData).dataRot[2], (framesData[0] as RecordData).dataRot[3]);
			}
		} else if(Recorder.Instance.IsPlayback) {
			// wasDone makes this block run once per object until the next restart.
			if(theScript.enabled && !wasDone) {
				// Inicializar a reproducción
				wasDone = true;
				
				if(obj.rigidbody) {
					obj.rigidbody.isKinematic = true;
					obj.rigidbody.useGravity = false;
				}
				
				if(!canRespawn) {
					latestFrame = 0;
				} else {
					// Buscar latestFrame
					for(int i = 0; i < framesData.Count; i++) {
						// Respawnable objects join playback at the first sample later than the
						// current playback time; if no sample is later, latestFrame keeps its
						// value.
						if((framesData[i] as RecordData).timefr > Time.time - Recorder.Instance.StartTime) {
							latestFrame = i;
							break;
						}
					}
				}
				
				if(latestFrame < framesData.Count) {
	                obj.position = new Vector3((framesData[latestFrame] as RecordData).dataPos[0], (framesData[latestFrame] as RecordData).dataPos[1], (framesData[latestFrame] as RecordData).dataPos[2]);
	                obj.rotation = new Quaternion((framesData[latestFrame] as RecordData).dataRot[0], (framesData[latestFrame] as RecordData).dataRot[1], (framesData[latestFrame] as RecordData).dataRot[2], (framesData[latestFrame] as RecordData).dataRot[3]);
				}
				
	            // Camera and fork objects keep their scripts running during playback, so for them
	            // only wasDone stops this block from repeating.
	            if(!gameObject.name.Contains("Camera") && !gameObject.name.Contains("ForkF") && !gameObject.name.Contains("ForkR")) {
					theScript.enabled = false;
				}
				
				if(deleteParent) {
					obj.parent = null;
				}
			}
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		} else if(Recorder.Instance.IsRecording) {
			// A sample is taken only while latestFrame is below Recorder.CurrentFrame, which
			// limits recording to one sample per Update.
			if(latestFrame < Recorder.Instance.CurrentFrame) {
				RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
			}
		}
            
	}
	
	public void RecordTimeFrame (float timefr) {
		// The first call only arms recording and empties a private list; samples are stored from
		// the second call on.
		if(!isRecording) {
			isRecording = true;
			// Para que sea único
			if(!canRespawn) {
				framesData.Clear();
			}
        } else if(isRecording && obj != null) {
			tempData = new RecordData();
			tempData.timefr = timefr;
			tempData.dataPos = new float[3] { obj.position.x, obj.position.y, obj.position.z };
			tempData.dataRot = new float[4] { obj.rotation.x, obj.rotation.y, obj.rotation.z, obj.rotation.w};
			framesData.Add(tempData);
			latestFrame++;
        }
	}
	
	public void PlayFrameData(float timefr) {
		// latestFrame steps to the next sample not yet reached, at most one step per call.
		if(framesData.Count > latestFrame && timefr >= (framesData[latestFrame] as RecordData).timefr) {
			latestFrame++;
        }
		
		if(framesData.Count > latestFrame && obj != null) {
			// t is the elapsed part of the gap between the previous and the next sample, times
			// factor, and the gap is measured from time 0 before the first sample. For example,
			// samples at 1.0 and 1.5, time 1.2 and factor 1 give t = 0.2 / 0.5 = 0.4.
			if(latestFrame == 0) {
				v1 = timefr;
				v2 = (framesData[latestFrame] as RecordData).timefr;
			} else {
	            v1 = timefr - (framesData[latestFrame-1] as RecordData).timefr;
	            v2 = (framesData[latestFrame] as RecordData).timefr - (framesData[latestFrame-1] as RecordData).timefr;
			}
			
            t = v1/v2*factor;
			
			destPos = new Vector3((framesData[latestFrame] as RecordData).dataPos[0], (framesData[latestFrame] as RecordData).dataPos[1], (framesData[latestFrame] as RecordData).dataPos[2]);
			destRot = new Quaternion((framesData[latestFrame] as RecordData).dataRot[0], (framesData[latestFrame] as RecordData).dataRot[1], (framesData[latestFrame] as RecordData).dataRot[2], (framesData[latestFrame] as RecordData).dataRot[3]);
			
			// A target more than 300 units away is jumped to directly instead of being approached.
			if(Vector3.Distance(obj.position, destPos) > 300.0f) {
				obj.position = destPos;
	            obj.rotation = destRot;
			}
			
			// Lerp and Slerp clamp t to 0..1, and each call starts from the current transform, so
			// the object keeps closing in on the target sample over successive frames.
			obj.position = Vector3.Lerp(obj.position, destPos, t);
            obj.rotation = Quaternion.Slerp(obj.rotation, destRot, t);
        } else if(framesData.Count <= latestFrame && gameObject.name.Equals("Moto(Clone)")) {
			Recorder.Instance.IsPlaybackEnded = true;
		}
	}
}
