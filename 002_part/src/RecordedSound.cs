/*
 * Records timed sound events for one object and replays them by polling the shared Recorder state
 * each frame. InitScript must run first. It chooses the event list, either one kept in
 * Recorder.SoundTable under the object's name or a private one, seeds it with a placeholder entry,
 * and fixes whether playback uses a constant volume. RecordSoundData appends events while
 * recording and trims the oldest once the Recorder's time limit is passed. During playback, Update
 * walks the list and plays at most one due event per frame through this object's AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One recorded sound event: its time on the playback clock, plus the clip index, volume and pitch
/// each packed into a byte.
/// </summary>
public class AnimatedSoundData
{
    /// <summary>
    /// At what time the sound played.
    /// </summary>
    public float timefr;

    /// <summary>
    /// Index from array of clips.
    /// </summary>
    public byte soundIndex;

    /// <summary>
    /// Volume and pitch are stored in hundredths by FloatToByte, so 0.8 is kept as 80. Both stay
    /// zero when the two-argument constructor is used.
    /// </summary>
    public byte volume;

    public byte pitch;
 
    public AnimatedSoundData(float timefr, int soundIndex)
    {
        this.timefr = timefr;
        // The cast keeps only the low eight bits; the clips array built in InitScript has two
        // entries, index 0 and 1.
        this.soundIndex = (byte)soundIndex;
    }

    public AnimatedSoundData(float timefr, int soundIndex, byte volume, byte pitch)
    {
        this.timefr = timefr;
        this.soundIndex = (byte)soundIndex;
        this.volume = volume;
        this.pitch = pitch;
    }
}

public class RecordedAnimatedObject : MonoBehaviour 
{
    private List<AnimatedSoundData> frameData;
    private AnimatedSoundData tempData;
    private int latestFrame;
    private float audioVol;
    private AudioSource mySource;
    private AudioClip[] clips;
    private bool isFixedVolume;
    
 
    public void Update()
    {
        // Restart is checked before pause, so the list is emptied and reseeded with the
        // placeholder entry on every frame the flag stays set.
        if (Recorder.Instance.IsRestart)
        {
            frameData.Clear();
            frameData.Add(new AnimatedSoundData(0f, 0));
            latestFrame = 0;
        }
        else if (Recorder.Instance.IsPause)
        {
            return;
        }
        else if (Recorder.Instance.IsStopping)
        {
            // Rewinding to the placeholder lets the next playback replay from the first event.
            latestFrame = 0;
        }
        else if (Recorder.Instance.IsPlayback)
        {
            // Elapsed playback time, which StartPlayback aligns with the times stored while
            // recording.
            PlayFrameData(Time.time - Recorder.Instance.StartTime);
        }      
    }

    public void InitScript(AudioClip clip1, AudioClip clip2)
    {
        string objName = gameObject.name;
        // Appending _2 gives the second rider's copy of a same-named object its own SoundTable
        // key.
        if (transform.root.name.Equals("Moto2"))
            objName += "_2";

        if (!Recorder.Instance.SoundTable.ContainsKey(objName))
            Recorder.Instance.SoundTable[objName] = new List<AnimatedSoundData>();

        // The list is kept by reference, so events recorded here land in the Recorder's table, and
        // the restart clearing in Update empties that table entry.
        frameData = Recorder.Instance.SoundTable[objName];
        frameData.Add(new AnimatedSoundData(0, 0));

        mySource = audio;
        clips = new AudioClip[] {clip1, clip2};
        latestFrame = 0;
        isFixedVolume = false;
    }

    public void InitScript(AudioClip clip1, AudioClip clip2, float audioVol)
    {
        // A private list that is never put in SoundTable; sound volume comes from audioVol instead
        // of from each event.
        frameData = new List<AnimatedSoundData>();
        frameData.Add(new AnimatedSoundData(0, 0));       
        mySource = audio;
        clips = new AudioClip[] { clip1, clip2 };
        latestFrame = 0;
        this.audioVol = audioVol;
        isFixedVolume = true;
    }

    public void RecordSoundData(float timefr, int soundIndex)
    {
        // Trims one stale event per call: entry 0 takes the time of entry 1, which is then
        // dropped. With NewStartTime 5 and times [0, 3, 7], recording at 12 leaves [3, 7, 12].
        if (Recorder.Instance.ElliminateOldies)
            if (frameData.Count > 1 && frameData[1].timefr < Recorder.Instance.NewStartTime)
            {
                frameData[0].timefr = frameData[1].timefr;
                frameData.RemoveAt(1);
            }

        tempData = new AnimatedSoundData(timefr, soundIndex);
        frameData.Add(tempData);
    }
    public void RecordSoundData(float timefr, int soundIndex, float volume, float pitch)
    {
        // elliminate the latest data (first data) and make the timefr with the newest time start
        // do this if frameData count more than 1
        if (Recorder.Instance.ElliminateOldies)
            if (frameData.Count > 1 && frameData[1].timefr < Recorder.Instance.NewStartTime)
            {
                frameData[0].timefr = frameData[1].timefr;
                frameData.RemoveAt(1);
            }

        tempData = new AnimatedSoundData(timefr, soundIndex, FloatToByte(volume), FloatToByte(pitch));
        frameData.Add(tempData);
    }

    /// <param name="timefr">Time to trail.</param>
    private void PlayFrameData(float timefr)
    {
        if (!Recorder.Instance.WillPlaySound)
            return;
        
        // Entry 0 is never played. The next entry plays once its time is reached, and only one per
        // frame, so events due together sound on consecutive frames.
        if (frameData.Count > latestFrame + 1)
            if (timefr >= frameData[latestFrame+1].timefr)
            {
                latestFrame++;
                if (isFixedVolume)
                    mySource.PlayOneShot(clips[frameData[latestFrame].soundIndex], audioVol);
                else
                {
                    // Pitch is set on the source and stays for later sounds. Events made by the
                    // two-argument overload decode to pitch 0 and volume 0.
                    mySource.pitch = ByteToFloat(frameData[latestFrame].pitch);
                    mySource.PlayOneShot(clips[frameData[latestFrame].soundIndex], ByteToFloat(frameData[latestFrame].volume));
                }
            }
    }

    private byte FloatToByte(float fValue)
    {
        // Keeps hundredths and truncates the rest: 0.756 becomes 75, which reads back as 0.75.
        // Only 0 to 2.55 fits in a byte.
        return (byte)(fValue * 100);
    }
    private float ByteToFloat(byte bValue)
    {
        return (float)bValue * 0.01f;
    }
}
