/*
 * Records whether a sound is playing, and its pitch, at each Recorder frame tick, then replays
 * both. On replay it switches the source on or off and eases its pitch toward each recorded value.
 * InitScript must run first: it creates the list with a silent pitch-1 placeholder and takes this
 * object's AudioSource. Update then polls Recorder's flags, checking pause before restart, and
 * either samples or replays.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollerSoundData
{
    /// <summary>
    /// At what time it happened.
    /// </summary>
    public float timefr;

    public bool isInPlay;

    /// <summary>
    /// Pitch in hundredths, so 100 is pitch 1.0.
    /// </summary>
    public byte sPitch;

    public RollerSoundData(float timefr, bool isInPlay, byte sPitch)
    {
        this.timefr = timefr;
        this.isInPlay = isInPlay;
        this.sPitch = sPitch;
    }    
}

public class RecorderRollerSound : MonoBehaviour
{
	private bool isRecording;
    private List<RollerSoundData> framesData;
    private RollerSoundData tempData;
    private AudioSource mySource;
    private float mVolume;


    public void InitScript(float theVolume)
    {
        framesData = new List<RollerSoundData>();
        framesData.Add(new RollerSoundData(0, false, 100));
        mVolume = theVolume;
        mySource = audio;
        isPlayback = false;
    }
    public void Update()
    {
        // Checked first, so the source stays paused for as long as the pause flag is set.
        if (Recorder.Instance.IsPause)
        {
            mySource.Pause();
            return;
        }
        else if (Recorder.Instance.IsStopping)
        {
            latestFrame = 0;
            mySource.Stop();
            // Stopping resets the pitch to 1 so later playing starts unshifted.
            mySource.pitch = 1f;
            isPlayback = false;
            return;
        }
        else if (Recorder.Instance.IsRestart)
        {
            isRecording = false;
            framesData.Clear();
            framesData.Add(new RollerSoundData(0, false, 100));
            // Starting the count at 1 makes sampling wait until CurrentFrame passes 1. The first
            // call after that only clears the list, because isRecording is false.
            latestFrame = 1;    
            isPlayback = false;
        }       
        else if (Recorder.Instance.IsPlayback)
        {
            if (!isPlayback) // first play
            {
                isPlayback = true;
                latestFrame = 0;
            }

            PlayFrameData(Time.time - Recorder.Instance.StartTime);
        }
        else if (Recorder.Instance.IsRecording)
        {
            // latestFrame counts samples, and each call that adds one raises it, so a lagging
            // count takes one sample per Update until it catches up with CurrentFrame.
            if (latestFrame < Recorder.Instance.CurrentFrame)
                RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
        }
    }
    public void RecordTimeFrame(float timefr)
    {
        // isRecording is false
        if (!isRecording)
        {
            // The first call after InitScript or a restart only resets the list and records
            // nothing.
            isRecording = true;
            framesData.Clear();
            framesData.Add(new RollerSoundData(0, false, 100));
        }
        // isRecording is true
        else if (isRecording)
        {
            // Same trimming as the sound lists: entry 0 takes entry 1's time, and entry 1 is
            // dropped.
            if (Recorder.Instance.ElliminateOldies)
                if (framesData.Count > 1 && framesData[1].timefr < Recorder.Instance.NewStartTime)
                {
                    framesData[0].timefr = framesData[1].timefr;
                    framesData.RemoveAt(1);
                }

            tempData = new RollerSoundData(timefr, mySource.isPlaying, FloatToByte(mySource.pitch));
            framesData.Add(tempData);
            latestFrame++;
        } 
    }

    int latestFrame;
    bool isPlayback = false;

    /// <param name="timefr">Time to trail.</param>
    public void PlayFrameData(float timefr)
    {
        if (!Recorder.Instance.WillPlaySound)
            return;

        // During playback, latestFrame is the entry being approached; it moves on once that
        // entry's time is reached.
        if (framesData.Count > latestFrame)
            if (timefr >= framesData[latestFrame].timefr)
                latestFrame++;


        if (framesData.Count > latestFrame)
        {
            if (!framesData[latestFrame].isInPlay)
            {
                mySource.Stop();
            }
            else
            {
                if (framesData[latestFrame].isInPlay && !mySource.isPlaying)
                    mySource.Play();

                if (latestFrame == 0)
                {                  
                    v1 = timefr;
                    v2 = framesData[latestFrame].timefr;
                }
                else
                {                  
                    v1 = timefr - framesData[latestFrame - 1].timefr;
                    v2 = framesData[latestFrame].timefr - framesData[latestFrame - 1].timefr;
                }

                // The fraction of the gap from the previous entry to the target that has passed.
                // For entries at 2.0 and 2.2 and a time of 2.1, it is 0.5. Mathf.Lerp clamps it to
                // 0..1, and starting each frame from the current pitch reaches the target sooner
                // than a straight line.
                t = v1 / v2;

                mySource.volume = mVolume;
                mySource.pitch = Mathf.Lerp(mySource.pitch, ByteToFloat(framesData[latestFrame].sPitch), t);
            }
        }
    }

    private float v1;
    private float v2;
    private float t;

    private byte FloatToByte(float thePitch)
    {        
        // Pitch 1.25 becomes 125, and anything below a hundredth is truncated.
        return (byte)(thePitch * 100);
    }
    
    private float tempPitch;
    private float ByteToFloat(byte thePitch)
    { 
        tempPitch = thePitch;
        return (float) tempPitch * 0.01f;
    }
}
