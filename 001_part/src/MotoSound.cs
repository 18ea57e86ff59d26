/*
 * Plays the engine loop, kick start and pops for a bike or a crashed bike. For a normal bike in
 * the Game scene it records those events with times relative to Recorder.StartTime so a replay can
 * play them back. Start sets up audio and the recorded list, then after half a second finds the
 * player number, which Update needs before it handles the engine. While recording, each event is
 * appended after pruning at most one stale entry. On replay the list is copied to an array once,
 * and PlayFrameData steps through it by elapsed time.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class MotoSound : MonoBehaviour
{
	public AudioClip sndIdleExplodBike;

	public AudioClip crashedSound;

	public AudioClip fadeSound;

	public AudioClip kickSound;

	public bool isCrashedBike = false;

	private float timerLimit;

	private float offsetTime;

	private Rigidbody bikeRB;

	private bool isStarted = false;

	private bool isStarting = false;

	private float timer2;

	private float offsetTime2;

	private bool isInGame;

	private AudioSource myAudio;

	private QuickMotoSoundData[] timesSounded;

	/// <summary>
	/// Index 0 holds a placeholder entry added on start and on restart, so real events begin at
	/// index 1.
	/// </summary>
	private Array timesSoundedArray;

	private QuickMotoSoundData tempSoundData;

	private int latestFrame = 0;

	private bool canUse;

	private ParticleEmitter smokeEmmiter;

	/// <summary>
	/// Set false when the engine stops, so the kick sound plays once when it runs again.
	/// </summary>
	private bool playedOnce = true;

	private int playerNumber = 0;

	private bool hasEnded = false;

	public virtual IEnumerator Start()
	{
		if (isCrashedBike)
		{
			smokeEmmiter = transform.Find("TRIAL/Smoke").particleEmitter;
		}
		else
		{
			smokeEmmiter = transform.Find("Smoke").particleEmitter;
		}
		isInGame = Application.loadedLevelName.Equals("Game");
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		offsetTime = Time.time;
		timerLimit = UnityEngine.Random.Range(0.5f, 2f);
		if (transform.parent != null)
		{
			bikeRB = transform.parent.rigidbody;
		}
		else
		{
			bikeRB = rigidbody;
		}
		if (isCrashedBike)
		{
			myAudio.Play();
			isStarted = true;
			isStarting = true;
		}
		else if (isInGame)
		{
			timesSoundedArray = new Array();
			timesSoundedArray.Add(new QuickMotoSoundData(0f, 0, 0));
			timesSounded = null;
			latestFrame = 0;
		}
		// playerNumber stays 0 for this half second, and Update skips engine handling until then.
		yield return new WaitForSeconds(0.5f);
		Transform current = transform;
		while (!current.name.Contains("Moto"))
		{
			current = current.parent;
		}
		if (current.name.Contains("2"))
		{
			playerNumber = 2;
		}
		else
		{
			playerNumber = 1;
		}
	}

	public virtual void Update()
	{
		myAudio.volume = GUISettingss.volumeFX;
		// A recorder restart discards recorded events and puts back the placeholder.
		if (isInGame && !isCrashedBike && Recorder.Instance.IsRestart)
		{
			((CollectionBase)timesSoundedArray).Clear();
			timesSoundedArray.Add(new QuickMotoSoundData(0f, 0, 0));
			timesSounded = null;
			latestFrame = 0;
		}
		if (!isCrashedBike && GUISettingss.isOnReplay)
		{
			if (timesSounded == null)
			{
				// The list is converted once per replay, and playback restarts just after the
				// placeholder.
				timesSounded = (QuickMotoSoundData[])timesSoundedArray.ToBuiltin(typeof(QuickMotoSoundData));
				latestFrame = 0;
			}
			if (Recorder.Instance.IsPause)
			{
				return;
			}
			if (Recorder.Instance.IsStopping)
			{
				latestFrame = 0;
			}
			else if (Recorder.Instance.IsPlayback)
			{
				// Playback time is measured from Recorder.StartTime, the same base used when
				// recording.
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
			}
			return;
		}
		if (GUISettingss.isEndReached && !hasEnded && !isCrashedBike && GUISettingss.isCameraReady)
		{
			// With ElliminateOldies on, an entry at index 1 older than NewStartTime is removed and
			// its time moved onto the placeholder. The same pruning runs before every append
			// below, dropping one entry per logged event.
			if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
			{
				((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
				((CollectionBase)timesSoundedArray).RemoveAt(1);
			}
			// Appended once when the end is reached, as the closing entry.
			tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 0, 0);
			timesSoundedArray.Add(tempSoundData);
			hasEnded = true;
		}
		if (playerNumber > 0)
		{
			// Reads the per-player engine flags kept by Moto2.
			if ((playerNumber == 1 && !Moto2.engineOn) || (playerNumber == 2 && !Moto2.engineOn2))
			{
				myAudio.Stop();
				smokeEmmiter.emit = false;
				playedOnce = false;
				if (isInGame && !isCrashedBike && GUISettingss.isCameraReady)
				{
					if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
					{
						((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
						((CollectionBase)timesSoundedArray).RemoveAt(1);
					}
					tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, false);
					timesSoundedArray.Add(tempSoundData);
				}
				return;
			}
			if (!playedOnce && !GUISettingss.isOnReplay && !myAudio.isPlaying && !hasEnded)
			{
				playedOnce = true;
				myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
				if (isInGame && !isCrashedBike && GUISettingss.isCameraReady)
				{
					if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
					{
						((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
						((CollectionBase)timesSoundedArray).RemoveAt(1);
					}
					tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 0, 1);
					timesSoundedArray.Add(tempSoundData);
				}
				smokeEmmiter.emit = true;
			}
			// The first interval is 0.5 to 2 s, and later ones 2 to 4 s. Each restarts the loop if
			// it is silent. Below a bike speed of 20 it also plays a pop at 25% to 100% of the
			// effect volume and logs smoke; otherwise it logs a non-smoke entry.
			if (isStarted && (Time.time - offsetTime) % 60f > timerLimit && !hasEnded)
			{
				offsetTime = Time.time;
				timerLimit = UnityEngine.Random.Range(2f, 4f);
				if (!myAudio.isPlaying)
				{
					myAudio.Play();
					if (isInGame && !isCrashedBike && GUISettingss.isCameraReady)
					{
						if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
						{
							((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
							((CollectionBase)timesSoundedArray).RemoveAt(1);
						}
						tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, 1, 0);
						timesSoundedArray.Add(tempSoundData);
					}
				}
				if (bikeRB.velocity.magnitude < 20f)
				{
					myAudio.PlayOneShot(sndIdleExplodBike, UnityEngine.Random.Range(GUISettingss.volumeFX * 0.25f, GUISettingss.volumeFX));
					if (isInGame && !isCrashedBike && GUISettingss.isCameraReady)
					{
						if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
						{
							((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
							((CollectionBase)timesSoundedArray).RemoveAt(1);
						}
						tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, true);
						timesSoundedArray.Add(tempSoundData);
					}
				}
				else
				{
					if (isInGame && !isCrashedBike && GUISettingss.isCameraReady)
					{
						if (Recorder.Instance.ElliminateOldies && timesSoundedArray.length > 1 && !(((QuickMotoSoundData)timesSoundedArray[1]).timefr >= Recorder.Instance.NewStartTime))
						{
							((QuickMotoSoundData)timesSoundedArray[0]).timefr = ((QuickMotoSoundData)timesSoundedArray[1]).timefr;
							((CollectionBase)timesSoundedArray).RemoveAt(1);
						}
						tempSoundData = new QuickMotoSoundData(Time.time - Recorder.Instance.StartTime, false);
						timesSoundedArray.Add(tempSoundData);
					}
				}
			}
			// Once play begins, the kick sound plays, then the loop follows after half the kick
			// clip scaled by timeScale. A 1.2 s kick at timeScale 1 gives 0.6 s.
			if (!isCrashedBike && !isStarted && GUISettingss.isPlayStarted)
			{
				if (!isStarting)
				{
					myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
					isStarting = true;
					offsetTime2 = Time.time;
				}
				timer2 = Time.time - offsetTime2;
				if (timer2 % 60f > kickSound.length * Time.timeScale * 0.5f)
				{
					myAudio.Play();
					isStarted = true;
				}
			}
		}
	}

	public virtual void PlayCrash()
	{
		audio.PlayOneShot(crashedSound, GUISettingss.volumeFX);
	}

	public virtual void PlayFade()
	{
		audio.PlayOneShot(fadeSound, GUISettingss.volumeFX);
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Only crashed bikes react. Impact is the relative velocity along the first contact
		// normal, and above 15 the crash sound plays.
		if (isCrashedBike && collision.contacts.Length > 0)
		{
			ContactPoint contact = collision.contacts[0];
			float impact = Vector3.Dot(collision.relativeVelocity, contact.normal.normalized);
			if (!(impact <= 15f))
			{
				PlayCrash();
			}
		}
	}

	public virtual void PlayFrameData(float timefr)
	{
		if (!Recorder.Instance.WillPlaySound)
		{
			return;
		}
		// Advances at most one entry per call, once playback time reaches the next entry's time,
		// so several due entries play over successive frames.
		if (timesSounded.Length > latestFrame + 1 && !(timefr < timesSounded[latestFrame + 1].timefr))
		{
			latestFrame++;
			// Checks in order: smoke pop, then the loop if sPitch exceeds 0.5, then the kick if
			// sVolume exceeds 0.5, otherwise silence.
			if (timesSounded[latestFrame].withSmoke)
			{
				myAudio.PlayOneShot(sndIdleExplodBike, UnityEngine.Random.Range(GUISettingss.volumeFX * 0.25f, GUISettingss.volumeFX));
				smokeEmmiter.emit = true;
			}
			else if (!(timesSounded[latestFrame].sPitch <= 0.5f))
			{
				if (!myAudio.isPlaying)
				{
					myAudio.Play();
				}
			}
			else if (!(timesSounded[latestFrame].sVolume <= 0.5f))
			{
				myAudio.PlayOneShot(kickSound, GUISettingss.volumeFX);
			}
			else
			{
				myAudio.Stop();
				smokeEmmiter.emit = false;
			}
		}
	}
}
