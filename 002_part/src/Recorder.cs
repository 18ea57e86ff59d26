/*
 * Central state holder for recording and replaying a run, reached through the static Instance set
 * in Awake. Other components poll its mode flags (recording, playback, pause, stopping, restart)
 * each frame, and read StartTime, CurrentFrame and the trimming values to time-stamp or replay
 * their own data. While recording, it advances a frame counter every 0.2 seconds. Once a time
 * limit is passed, it moves NewStartTime forward so recorded lists drop their oldest entries. It
 * also keeps, per rider, a list of bike spawn and removal events, which Update replays by
 * instantiating and destroying static bike models.
 */
using UnityEngine;
using System.Collections.Generic;

public class Recorder : MonoBehaviour
{
	/// <summary>
	/// For singleton purposes.lol!
	/// </summary>
    private static Recorder instance;

    /// <summary>
    /// To determine if the current mode is record mode.
    /// </summary>
	public bool isRecording;
    public bool IsRecording { get { return isRecording; } }
    
    /// <summary>
    /// To determine if the current mode is playback mode.
    /// </summary>
    public bool isPlayback;   
    public bool IsPlayback { get { return isPlayback; } }

    private int currentFrame;
    public int CurrentFrame { get { return currentFrame; } }

    /// <summary>
    /// Set by SetRestart and cleared in this class only by StartRecording, so listeners see it on
    /// every frame in between.
    /// </summary>
    public bool isRestart;
    public bool IsRestart { get { return isRestart; } }

    /// <summary>
    /// Set by StopPlayBack and cleared by StartPlayback or SetRestart.
    /// </summary>
    public bool isStopping;
    public bool IsStopping { get { return isStopping; } }

    /// <summary>
    /// Set by PausePlayBack; cleared by StopPlayBack, StartPlayback and SetRestart.
    /// </summary>
    public bool isPause;
    public bool IsPause { get { return isPause; } }

    /// <summary>
    /// Prefabs indexed through isMale. Entries 0 and 1 are placed as staticBike, and entries 2 and
    /// 3 as staticBikeGH, so four entries are needed when withGhosts is set.
    /// </summary>
    public GameObject[] bikes;


    /// <summary>
    /// Timefame limit. Disable by default.
    /// </summary>
    public float timeLimit;

    /// <summary>
    /// Should recorder erase obsolete data?
    /// </summary>
    private bool elliminateOldies;
    /// <summary>
    /// Turned on by Update once the time limit is exceeded; recorded lists then drop entries older
    /// than NewStartTime.
    /// </summary>
    public bool ElliminateOldies { get { return elliminateOldies; } }

    /// <summary>
    /// If boolean is true, all sound will be played.
    /// </summary>
    private bool willPlaySound;
    public bool WillPlaySound { get { return willPlaySound; } }

    /// <summary>
    /// All sound effect get there start time from this time start.
    /// </summary>
    private float startTime;
    /// <summary>
    /// The Time.time at which elapsed recording or playback time is zero; every recorded time is
    /// Time.time minus this value.
    /// </summary>
    public float StartTime {get {return startTime;}}

    /// <summary>
    /// Shared by both riders, so the last RegisterBike or RegisterBike2 call decides whether ghosts
    /// are placed and removed during playback.
    /// </summary>
    private bool withGhosts;

    /// <summary>
    /// While recording, this is the Time.time of the last frame tick. After PausePlayBack, it holds
    /// the playback time reached, which StartPlayback uses to resume.
    /// </summary>
    private float currLatestTime;
    
    /// <summary>
    /// If Player are exceed time limit, playback will tream data from this latest start.
    /// </summary>
    private float newStartTime;
    public float NewStartTime {get { return newStartTime; }}  
    
        
    /// <summary>
    /// Static reference.
    /// </summary>
	public static Recorder Instance
	{
		get { return instance;}
	}

    /// <summary>
    /// Seconds between CurrentFrame ticks, giving at most five ticks a second.
    /// </summary>
    private float myTimeScale = 0.2f;


    /// <summary>
    /// Holds only the component added by the latest RegisterRecordedObject call.
    /// </summary>
    private RecordedObject recObj;
    /// <summary>
    /// Object's data hold here, Sorted by object names.
    /// </summary>
    private Dictionary<string, List<RecordData>> mainTable;
    public Dictionary<string, List<RecordData>> MainTable
    {
        get { return mainTable; }
    }
    
    private Dictionary<string, List<ParticleRecordData>> particleTable;
    public Dictionary<string, List<ParticleRecordData>> ParticleTable
    {
        get { return particleTable; }
    }

    private Dictionary<string, List<AnimatedSoundData>> soundTable;
    public Dictionary<string, List<AnimatedSoundData>> SoundTable
    {
        get { return soundTable; }
    }

    private List<MotoSoundData> sounds;
    public List<MotoSoundData> Sounds
    {
        get { return sounds; }
    }

    private List<MotoSoundData> sounds2;
    public List<MotoSoundData> Sounds2
    {
        get { return sounds2; }
    }
    
    private List<RiderSoundData> riderSounds;
    public List<RiderSoundData> RiderSounds
    {
        get { return riderSounds; }
    }

    private List<RiderSoundData> riderSounds2;
    public List<RiderSoundData> RiderSounds2
    {
        get { return riderSounds2; }
    }

    private List<CrashedSoundData> crashSounds;
    public List<CrashedSoundData> CrashSounds
    {
        get { return crashSounds; }
    }

    private List<CrashedSoundData> crashSounds2;
    public List<CrashedSoundData> CrashSounds2
    {
        get { return crashSounds2; }
    }

    /// <summary>
    /// Bike spawn and removal events for rider 1 and rider 2. Each list starts with a removal
    /// placeholder at index 0 that playback never acts on.
    /// </summary>
    private List<InstanceData> framesData;
    private List<InstanceData> framesData2;
  
	/// <summary>
	/// Awake runs before Start, so Instance and the tables exist before components read them in
	/// their own Start. A second Recorder would replace Instance.
	/// </summary>
	public void Awake()
	{
        instance = this;
		mainTable = new Dictionary<string, List<RecordData>>();
        particleTable = new Dictionary<string, List<ParticleRecordData>>();
        soundTable = new Dictionary<string, List<AnimatedSoundData>>();

        sounds = new List<MotoSoundData>();
        sounds2 = new List<MotoSoundData>();
        riderSounds = new List<RiderSoundData>();
        riderSounds2 = new List<RiderSoundData>();
        crashSounds = new List<CrashedSoundData>();
        crashSounds2 = new List<CrashedSoundData>();

        elliminateOldies = false;
    }

    /// <summary>
    /// Set from outside. While it is true, Update still ticks the recording counter but does
    /// nothing else; every start, stop and pause method resets it to false.
    /// </summary>
    public bool IsPlaybackEnded
    {
        get { return isPlaybackEnded; }
        set { isPlaybackEnded = value; }
    }

    private void Start()
    {
        framesData = new List<InstanceData>();
        framesData2 = new List<InstanceData>();
        // The placeholder is a removal entry that PlayFrameData starts past, so it never fires.
        framesData.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
        framesData2.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
        bikeStyles = new int[2];
        latestFrame = 0;
        latestFrame2 = 0;
        // The inspector value is scaled once here, so 10 becomes a limit of 60 seconds of
        // Time.time.
        timeLimit *= 6;
    }

    /// <summary>
    /// Register gameobject to be recorded.
    /// </summary>
    public void RegisterRecordedObject(Transform trns, float factor, string scriptName, bool deleteParent, bool canRespawn)
    {
        // Adds the component by its type name; recObj is overwritten on each call.
        recObj = (RecordedObject)trns.gameObject.AddComponent("RecordedObject");
        recObj.StartList(factor, scriptName, deleteParent, canRespawn);
    }

    /// <summary>
    /// Register gameobject to be recorded. Factor by default.
    /// </summary>
    public void RegisterRecordedObject(Transform trns, string scriptName, bool deleteParent, bool canRespawn)
    {
        recObj = (RecordedObject)trns.gameObject.AddComponent("RecordedObject");
        // Same as the overload above, with factor fixed at 0.9.
        recObj.StartList(0.9f, scriptName, deleteParent, canRespawn);
    }

    /// <summary>
    /// Index of the last bike event already replayed for each rider.
    /// </summary>
    int latestFrame;
    int latestFrame2;
    /// <summary>
    /// The bike and ghost models currently placed for each rider, destroyed by the next removal
    /// event.
    /// </summary>
    GameObject staticBike;
    GameObject staticBike2;
    GameObject staticBikeGH;
    GameObject staticBikeGH2;
    // The parts of each rider's placed bikes, so that a removal finds only that rider's loose parts.
    List<Component> staticParts = new List<Component>();
    List<Component> staticParts2 = new List<Component>();
    /// <summary>
    /// Latest style passed to RegisterBike (index 0) and RegisterBike2 (index 1), applied to every
    /// bike that rider has placed.
    /// </summary>
    int[] bikeStyles;
    public bool isPlaybackEnded = false;
    /// <summary>
    /// True from a StartPlayback that is not resuming, until the next Update clears leftover
    /// models.
    /// </summary>
    bool isFirstPlay;
    public void Update()
    {
        // Only when isRecording true, recorder will record
        if (isRecording)
        {
            // Once elapsed time passes the limit, the trimming start follows it. With a limit of
            // 60 and 75 seconds elapsed, NewStartTime is 15, and lists drop entries older than
            // that.
            if (timeLimit > 0 && timeLimit < Time.time - startTime)
            {
                newStartTime = Time.time - startTime - timeLimit;
                if (!elliminateOldies)
                    elliminateOldies = true;
            }

            // At most one tick per Update. Each tick moves currLatestTime to now, so ticks come at
            // least 0.2 seconds apart.
            if (Time.time - currLatestTime > myTimeScale)
            {
                currLatestTime = Time.time;
                currentFrame++;
            }
        }
        // The recording block above has already run even when playback has ended.
        if (IsPlaybackEnded)
        {
            return;
        }

        // Restart wins over pause, stop and playback; both bike lists are reseeded on each frame
        // the flag stays set.
        if (IsRestart)
        {
            framesData.Clear();
            framesData2.Clear();
            framesData.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
            framesData2.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
            latestFrame = 0;
            latestFrame2 = 0;
            isPlayback = false;
        }
        else if (IsPause)
        {
            return;
        } 
        else if (IsStopping)
        {
            latestFrame = 0;
            latestFrame2 = 0;
            isPlayback = false;
            return;
        }
        else if (IsPlayback)
        {
            // Runs once per fresh playback. GameObject.Find returns one object per call, so each
            // name appears twice to reach a second copy. Names ending in 2 are rider 2's renamed
            // models.
            if (isFirstPlay)// first time play
            {
                latestFrame = 0;
                latestFrame2 = 0;
                isFirstPlay = false;
                Destroy(GameObject.Find("Moto_Static(Clone)"));
                Destroy(GameObject.Find("Moto_StaticGH(Clone)"));
                Destroy(GameObject.Find("S_FrontWheel"));
                Destroy(GameObject.Find("S_FrontWheel2"));
                Destroy(GameObject.Find("S_Manubrio"));
                Destroy(GameObject.Find("S_RearWheel"));
                Destroy(GameObject.Find("S_RearWheel2"));
                Destroy(GameObject.Find("S_Pinchazo Trasero"));
                Destroy(GameObject.Find("S_Pinchazo Delantero"));
                Destroy(GameObject.Find("Moto_Static(Clone)2"));
                Destroy(GameObject.Find("Moto_StaticGH(Clone)2"));
                Destroy(GameObject.Find("S_FrontWheel"));
                Destroy(GameObject.Find("S_FrontWheel2"));
                Destroy(GameObject.Find("S_Manubrio"));
                Destroy(GameObject.Find("S_RearWheel"));
                Destroy(GameObject.Find("S_RearWheel2"));
                Destroy(GameObject.Find("S_Pinchazo Trasero"));
                Destroy(GameObject.Find("S_Pinchazo Delantero"));
            }
            // Both riders share StartTime, so their events replay on the same clock.
            PlayFrameData(Time.time - StartTime);
            PlayFrameData2(Time.time - StartTime);
        }       
    }
         
    /// <summary>
    /// Call this method from the outside to start recording mode.
    /// </summary>
    public void StartRecording()
    {		
        // Ignored while recording or playing back. Clearing the restart flag here ends the restart
        // state that SetRestart began.
        if (!isRecording && !isPlayback)
		{
            isRestart = false;
            isRecording = true;
            elliminateOldies = false;
            // Recording time starts at zero, and a NewStartTime of 0 means nothing is trimmed
            // until the limit is passed.
            startTime = Time.time;
            currLatestTime = startTime;
            currentFrame = 0;
            newStartTime = 0;
            isPlaybackEnded = false;
	    }        
    }

    /// <summary>
    /// Call this method from the outside to stop recording mode.
    /// </summary>
    public void StopRecording()
	{
		if (isRecording)
		{
			isRecording = false;
            isPlaybackEnded = false;
        }
    }

    public void StopPlayBack()
    {
        isPlayback = false;
        isPause = false;
        isStopping = true;
        isPlaybackEnded = false;
        // Removes placed bikes and parts by name, using the same names a fresh playback clears.
        Destroy(GameObject.Find("Moto_Static(Clone)"));
        Destroy(GameObject.Find("Moto_StaticGH(Clone)"));
        Destroy(GameObject.Find("S_FrontWheel"));
        Destroy(GameObject.Find("S_FrontWheel2"));
        Destroy(GameObject.Find("S_Manubrio"));
        Destroy(GameObject.Find("S_RearWheel"));
        Destroy(GameObject.Find("S_RearWheel2"));
        Destroy(GameObject.Find("S_Pinchazo Trasero"));
        Destroy(GameObject.Find("S_Pinchazo Delantero"));
        Destroy(GameObject.Find("Moto_Static(Clone)2"));
        Destroy(GameObject.Find("Moto_StaticGH(Clone)2"));
        Destroy(GameObject.Find("S_FrontWheel"));
        Destroy(GameObject.Find("S_FrontWheel2"));
        Destroy(GameObject.Find("S_Manubrio"));
        Destroy(GameObject.Find("S_RearWheel"));
        Destroy(GameObject.Find("S_RearWheel2"));
        Destroy(GameObject.Find("S_Pinchazo Trasero"));
        Destroy(GameObject.Find("S_Pinchazo Delantero"));
    }

    public void PausePlayBack()
    {
        isPause = true;
        // Stores elapsed playback time, not an absolute time: playback started at 100 and paused
        // at 130 gives 30.
        currLatestTime = Time.time - startTime;
        isPlaybackEnded = false;
    }
    /// <summary>
    /// Call this method from the outside to start playback mode.
    /// </summary>
    public void StartPlayback(bool willPlaySound)
    {
        isRecording = false;
        isStopping = false;
        this.willPlaySound = willPlaySound;
        if (willPlaySound)
            Camera.main.GetComponent<AudioSource>().Play();
        else { 
            Camera.main.GetComponent<AudioSource>().Stop();
        }
        // A fresh start begins at NewStartTime, so the trimmed part is skipped. A resume continues
        // from the paused time: paused at 30 and resumed at 200 gives StartTime 170, so elapsed
        // time is again 30.
        if (!isPause)
        {
            startTime = Time.time - newStartTime;
        }
        else
        {
            startTime = Time.time - currLatestTime;
        }
        isPause = false;
        // A play that was not under way (not a resume) clears what an earlier playback left.
        isFirstPlay = !isPlayback;
        isPlayback = true;
        currLatestTime = startTime;
        isPlaybackEnded = false;
    }
    /// <summary>
    /// Clears every mode flag and raises restart. mainTable and the sound lists are emptied here,
    /// while particleTable and soundTable are left to their users, such as RecordedAnimatedObject,
    /// which clears its list on the restart flag.
    /// </summary>
    public void SetRestart()
	{
        isPause = false;
        isStopping = false;
        isRecording = false;
        isPlayback = false;
        isPlaybackEnded = false;
        isRestart = true;
        currentFrame = 0;
        mainTable.Clear();
        riderSounds.Clear();
        riderSounds2.Clear();
        sounds.Clear();
        sounds2.Clear();
        crashSounds.Clear();
        crashSounds2.Clear();
    }

    public void RegisterBike(bool isMale, int bikeStyle, Vector3 pos, Quaternion rot, bool withGhost)
    {
        // Drops one stale event per call. Unlike the sound lists, it leaves the placeholder's time
        // at zero.
        if (elliminateOldies)
            if (framesData.Count > 1 && framesData[1].timefr < newStartTime)
                framesData.RemoveAt(1);
        framesData.Add(new InstanceData(isMale, bikeStyle, Time.time - StartTime, pos, rot, false));        
        // Only the newest style is kept, so all of rider 1's replayed bikes take it.
        bikeStyles[0] = bikeStyle;
        withGhosts = withGhost;
    }
    public void KillBike()
    {
        if (elliminateOldies)
            if (framesData.Count > 1 && framesData[1].timefr < newStartTime)
                framesData.RemoveAt(1);

        // A removal event at the current elapsed time; playback destroys the placed bike and its
        // parts when it reaches this time.
        framesData.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
    }

    public void RegisterBike2(bool isMale, int bikeStyle, Vector3 pos, Quaternion rot, bool withGhost)
    {
        if (elliminateOldies)
            if (framesData2.Count > 1 && framesData2[1].timefr < newStartTime)
                framesData2.RemoveAt(1);
        framesData2.Add(new InstanceData(isMale, bikeStyle, Time.time - StartTime, pos, rot, false));       
        // Rider 2's counterpart of RegisterBike: it writes bikeStyles[1] and shares withGhosts
        // with rider 1.
        bikeStyles[1] = bikeStyle;
        withGhosts = withGhost;
    }
    public void KillBike2()
    {
        if (elliminateOldies)
            if (framesData2.Count > 1 && framesData2[1].timefr < newStartTime)
                framesData2.RemoveAt(1);

        framesData2.Add(new InstanceData(true, 0, Time.time - StartTime, Vector3.zero, Quaternion.identity, true));
    }

    public void PlayFrameData(float timefr)
    {
        // Advances at most one event per call, so events closer together than a frame replay on
        // consecutive frames.
        if (framesData.Count > latestFrame + 1)
              if (timefr >= framesData[latestFrame + 1].timefr)
              {
                  latestFrame++; 
                
                   if (framesData[latestFrame].isToDestroy)
                   {
                       Destroy(staticBike);
                       Destroy(staticBikeGH);
                       // Each FindPart call takes the first matching part off the list, so the
                       // repeated names in the block below remove the ghost's copy of each part.
                       Destroy(FindPart(staticParts, "S_FrontWheel"));
                       Destroy(FindPart(staticParts, "S_FrontWheel2"));
                       Destroy(FindPart(staticParts, "S_Manubrio"));
                       Destroy(FindPart(staticParts, "S_RearWheel"));
                       Destroy(FindPart(staticParts, "S_RearWheel2"));
                       Destroy(FindPart(staticParts, "S_Pinchazo Trasero"));
                       Destroy(FindPart(staticParts, "S_Pinchazo Delantero"));
                       if (withGhosts)
                       {
                           Destroy(FindPart(staticParts, "S_FrontWheel"));
                           Destroy(FindPart(staticParts, "S_FrontWheel2"));
                           Destroy(FindPart(staticParts, "S_Manubrio"));
                           Destroy(FindPart(staticParts, "S_RearWheel"));
                           Destroy(FindPart(staticParts, "S_RearWheel2"));
                           Destroy(FindPart(staticParts, "S_Pinchazo Trasero"));
                           Destroy(FindPart(staticParts, "S_Pinchazo Delantero"));
                       }
                 
                   }
                   else
                   {
                       // A spawn event picks the model through isMale, places it at the recorded
                       // pose and applies the stored style through the TRIAL child.
                       staticBike = (GameObject)Instantiate(bikes[framesData[latestFrame].isMale ? 0 : 1], framesData[latestFrame].pos, framesData[latestFrame].rot);
                       staticBike.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[0]);
                       // Every Transform of the bike, the root included, goes into staticParts for
                       // later removal lookups.
                       staticParts.AddRange(staticBike.GetComponentsInChildren(typeof(Transform)));
                       if (withGhosts)
                       { 
                        
                           // With ghosts on, the bike moves to layer 15 (rider 2 uses 20) and the
                           // ghost model is placed at the same pose.
                           SetLayerRecursively(staticBike, 15);
                           staticBikeGH = (GameObject)Instantiate(bikes[framesData[latestFrame].isMale ? 2 : 3], framesData[latestFrame].pos, framesData[latestFrame].rot);
                           staticBikeGH.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[0]);
                           staticParts.AddRange(staticBikeGH.GetComponentsInChildren(typeof(Transform)));
                       }
                   }
            }
    }
    public void PlayFrameData2(float timefr)
    {
        if (framesData2.Count > latestFrame2 + 1)
            if (timefr >= framesData2[latestFrame2 + 1].timefr)
            {
                latestFrame2++;

                if (framesData2[latestFrame2].isToDestroy)
                {
                    Destroy(staticBike2);
                    Destroy(staticBikeGH2);
                    Destroy(FindPart(staticParts2, "S_FrontWheel"));
                    Destroy(FindPart(staticParts2, "S_FrontWheel2"));
                    Destroy(FindPart(staticParts2, "S_Manubrio"));
                    Destroy(FindPart(staticParts2, "S_RearWheel"));
                    Destroy(FindPart(staticParts2, "S_RearWheel2"));
                    Destroy(FindPart(staticParts2, "S_Pinchazo Trasero"));
                    Destroy(FindPart(staticParts2, "S_Pinchazo Delantero"));
                    if (withGhosts)
                    {
                        Destroy(FindPart(staticParts2, "S_FrontWheel"));
                        Destroy(FindPart(staticParts2, "S_FrontWheel2"));
                        Destroy(FindPart(staticParts2, "S_Manubrio"));
                        Destroy(FindPart(staticParts2, "S_RearWheel"));
                        Destroy(FindPart(staticParts2, "S_RearWheel2"));
                        Destroy(FindPart(staticParts2, "S_Pinchazo Trasero"));
                        Destroy(FindPart(staticParts2, "S_Pinchazo Delantero"));
                    }

                }
                else
                {
                    staticBike2 = (GameObject)Instantiate(bikes[framesData2[latestFrame2].isMale ? 0 : 1], framesData2[latestFrame2].pos, framesData2[latestFrame2].rot);
                    staticBike2.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[1]);
                    staticParts2.AddRange(staticBike2.GetComponentsInChildren(typeof(Transform)));
                    // The 2 suffix lets the name-based Destroy calls in StopPlayBack and Update
                    // tell rider 2's models from rider 1's.
                    staticBike2.name += "2";
                    if (withGhosts)
                    {
                        SetLayerRecursively(staticBike2, 20);
                        staticBikeGH2 = (GameObject)Instantiate(bikes[framesData2[latestFrame2].isMale ? 2 : 3], framesData2[latestFrame2].pos, framesData2[latestFrame2].rot);
                        staticBikeGH2.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[1]);
                        staticParts2.AddRange(staticBikeGH2.GetComponentsInChildren(typeof(Transform)));
                        staticBikeGH2.name += "2";
                    }
                }
            }
    }


    /// <summary>
    /// The first part of that name among a rider's placed bikes, taken off the list so that the
    /// next call finds the ghost's; a part of the other rider never matches.
    /// </summary>
    GameObject FindPart(List<Component> parts, string name)
    {
        // Unity reports destroyed parts as null, so they are skipped. Removing from the list
        // inside the loop is followed at once by a return, so the enumeration never continues.
        foreach (Component part in parts)
        {
            if (part != null && part.name == name)
            {
                parts.Remove(part);
                return part.gameObject;
            }
        }
        // No part of that name is left in the list.
        return null;
    }

    /// <summary>
    /// Walks the whole hierarchy depth-first, setting the root before its children.
    /// </summary>
    public void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
