/*
 * Runs the race HUD and the end-of-track screens. Update advances the run timer and dismisses the
 * instructions overlay. On ps3 it also moves and acts on a numeric focus index, navRef, with the
 * d-pad. OnGUI draws the timer, best time, title and, once GUISettingss.isEndReached is set, the
 * result, replay, video, social and rating controls. State is shared through static GUISettingss
 * fields that this class both reads and writes. Start must run first: it loads the stored best
 * time, starts the rating and social requests, and after one frame sets the factor the timer
 * depends on.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Standard-resolution timer style; the HD variants below are chosen instead whenever
	/// Screen.width exceeds 1200.
	/// </summary>
	public GUIStyle timerStyle;
	public GUIStyle timerStyle2;
	public GUIStyle timerStyleHD;
	public GUIStyle timerStyle2HD;
	public GUIStyle trackStyle;
	public GUIStyle trackStyleHD;
	public GUISkin leftSkin;
	public GUISkin centralSkin;
	public GUISkin rightSkin;
	public GUISkin aloneSkin;
	public GUISkin normalSkin;
	public GUISkin windowSkin;
	public GUISkin emptySkin;
	public GUISkin emptySkinPS3;
	public GUIStyle messageSTyle;
	public GUIStyle messageSTylePS3;
	public GUIStyle messageBlackPS3;
	public Texture2D instructionsImage;
	public Texture2D instructionsPS3;
	public Texture2D[] playbackImgs;
	public GUISkin leftSkinPS3;
	public GUISkin centralSkinPS3;
	public GUISkin rightSkinPS3;
	public GameObject navObject;
	/// <summary>
	/// Time actually run on the current attempt, in unscaled seconds; reset to 0 on restart and
	/// shown through FormatTime.
	/// </summary>
	private float trackTime;
	private float timer;
	/// <summary>
	/// Stored best time for this track; 6000 means no stored entry, and the Best label is hidden in
	/// that case.
	/// </summary>
	private float bestTime;
	private int minutes;
	private int seconds;
	private int fracSec;
	private bool startCounting;
	/// <summary>
	/// Set to 1 / Time.timeScale in Start; Time.deltaTime times this value gives real seconds even
	/// when the game is slowed, and while it is still 0 the timer does not advance.
	/// </summary>
	private float conversionFactor;
	private LevelControl gameManager;
	private Camera mainCamera;
	private bool isInstructionsGone;
	private GameObject rider;
	/// <summary>
	/// Index of this track's entry in GUISettingss.trackTimeList, or the list length when there is
	/// none; GetTrackTime sets it and UpdateTrackTime writes to that slot.
	/// </summary>
	private int iter;
	private bool isTimeBeaten;
	private Rect loadErrorRect;
	private bool isWindows;
	private int supLimit;
	/// <summary>
	/// Guard that lets UpdateTrackTime do its work once per finish, even though OnGUI starts that
	/// coroutine on every GUI event while the result screen is shown.
	/// </summary>
	private bool timecheck;
	/// <summary>
	/// Either empty or a "\n\nAll Players Best: mm:ss:cc" suffix that DisplayMessage appends to the
	/// completion text.
	/// </summary>
	private string bestonline;
	private bool facebook;
	private bool twitter;
	/// <summary>
	/// Track rating from the server; -1 marks it unavailable, which hides the rating row and lets
	/// d-pad navigation act as if the track were rated.
	/// </summary>
	private float rating;
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	public Texture2D emptystarY;
	public Texture2D halfstarY;
	public Texture2D fullstarY;
	private bool rated;
	public Texture2D logoMini;
	private bool videoSaved;
	/// <summary>
	/// Console focus index: 0 to 3 pick the buttons of the end or replay screen, and 11 to 15 pick
	/// the first to fifth rating star.
	/// </summary>
	private int navRef;
	/// <summary>
	/// Debounce for the held-state d-pad reads: it must return to true (both pads released) before
	/// another left or right step is taken.
	/// </summary>
	private bool bodyLeanZero;
	/// <summary>
	/// Text drawn in the centre-bottom title slot: the track name, then "Ready", "GO" or empty as
	/// the camera state changes.
	/// </summary>
	private string titlestate;
	private bool prevcamReady;
	/// <summary>
	/// True until the camera first becomes ready; it keeps the falling-edge check in Update from
	/// showing "Ready" before the first "GO".
	/// </summary>
	private bool firstpass;
	private bool unsaved;
	private bool quitFlag;
	
	public GameGUI()
	{
		// Starts true so the first d-pad press after finishing is accepted without a prior
		// release.
		bodyLeanZero = true;
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual System.Collections.IEnumerator Start()
	{
		unsaved = true;
		firstpass = true;
		// Guarantees trackTimeList exists before GetTrackTime reads its length below.
		if (RuntimeServices.EqualityOperator(GUISettingss.trackTimeList, null))
		{
			GUISettingss.trackTimeList = new UnityScript.Lang.Array();
		}
		// Seeds the previous-frame camera state so Update's edge detection does not fire on its
		// first frame.
		prevcamReady = GUISettingss.isCameraReady;
		// Shows the track name with underscores as spaces, then "Ready" after 12 seconds.
		titlestate = GUISettingss.trackName.Replace("_", " ");
		StartCoroutine_Auto(TimedTitleChange("Ready", 12));
		videoSaved = false;
		rated = true;
		navRef = 3;
		bestonline = string.Empty;
		timecheck = false;
		// Unrated online tracks start with focus on the fifth star (navRef 15); tracks already
		// listed in ratedTracks keep the default focus of 3 and rated = true.
		if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			rated = false;
			navRef = 15;
			StartCoroutine_Auto(GetRating());
			if (RuntimeServices.op_Member(GUISettingss.trackName, GUISettingss.ratedTracks))
			{
				rated = true;
				navRef = 3;
			}
		}
		gameManager = ((LevelControl)(GameObject.Find("Manager").GetComponent(typeof(LevelControl))));
		mainCamera = Camera.main;
		// Must run after the trackTimeList null check above, since GetTrackTime iterates that
		// list.
		bestTime = GetTrackTime();
		isInstructionsGone = !GUISettingss.showInstructions;
		isTimeBeaten = false;
		// A 250 x 170 rectangle centred on the screen (half sizes 125 and 85).
		loadErrorRect = new Rect(Screen.width * 0.5f - 125, Screen.height * 0.5f - 85, 250, 170);
		bool onWindows = Application.platform == RuntimePlatform.WindowsPlayer;
		if (!onWindows)
		{
			onWindows = Application.platform == RuntimePlatform.WindowsEditor;
		}
		isWindows = onWindows;
		facebook = false;
		twitter = false;
		if (!GUISettingss.ps3)
		{
			StartCoroutine_Auto(GetSocialStatus());
		}
		// Waits one frame before reading Time.timeScale; until then conversionFactor is 0 and
		// Update leaves the timer unchanged.
		yield return null;
		conversionFactor = 1 / Time.timeScale;
	}
	
	/// <summary>
	/// Sets the title text after waitTime seconds; WaitForSeconds counts scaled time, so a slowed
	/// game delays the change.
	/// </summary>
	public virtual System.Collections.IEnumerator TimedTitleChange(string newTitle, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		titlestate = newTitle;
	}
	
	public virtual void Update()
	{
		// Looks the rider's body object up by hierarchy path once the spawned bike exists, and
		// stops searching after it is found.
		if ((rider == null) && GameObject.Find("Moto(Clone)") != null)
		{
			rider = GameObject.Find("Moto(Clone)/Rider/CADERA");
		}
		// Starts the timer on the frame the camera is ready, unless a replay is running; the reset
		// branch is only checked on frames when counting did not just start.
		if (!startCounting && GUISettingss.isCameraReady && !GUISettingss.isOnReplay)
		{
			startCounting = true;
		}
		else
		{
			// Reads as "checkpoints is null" OR "checkpoints is empty and counting and camera not
			// ready"; either case puts the timer back to 0 and stops it.
			if (RuntimeServices.EqualityOperator(GUISettingss.checkpoints, null) || GUISettingss.checkpoints != null && GUISettingss.checkpoints.length == 0 && startCounting && !GUISettingss.isCameraReady)
			{
				startCounting = false;
				timer = 0;
			}
		}
		if (startCounting && !GUISettingss.isEndReached)
		{
			// Example: at timeScale 0.5 the factor is 2, so a 0.01 s scaled delta adds 0.02 s,
			// matching wall-clock time.
			timer += Time.deltaTime * conversionFactor;
		}
		bool padAPressed = false;
		// Any face button on either pad counts as a press for dismissing the instructions.
		if (InputManager.GetButton("A", 1) || InputManager.GetButton("B", 1) || InputManager.GetButton("X", 1) || InputManager.GetButton("Y", 1))
		{
			padAPressed = true;
		}
		if (InputManager.GetButton("A", 2) || InputManager.GetButton("B", 2) || InputManager.GetButton("X", 2) || InputManager.GetButton("Y", 2))
		{
			padAPressed = true;
		}
		// Instructions also close at once for tracks flagged as needing a newer version, since
		// OnGUI then shows only the version message.
		if ((!isInstructionsGone && (Input.anyKeyDown || padAPressed)) || GUISettingss.isTrackOfNewVersion)
		{
			isInstructionsGone = true;
		}
		if (rider)
		{
			// LockControl.check is set once the rider reaches x >= 0 or 30 seconds have run.
			if (rider.transform.position.x >= 0 || !(timer < 30))
			{
				LockControl.check = true;
			}
		}
		if (unsaved && rider)
		{
			if ((rider.transform.position.x >= -2000) || !(timer < 30))
			{
				unsaved = false;
			}
		}
		// Console-only end-screen navigation; every action below returns early while
		// GUINavegation.paused is set.
		if (GUISettingss.ps3 && GUISettingss.isEndReached)
		{
			if (!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
			{
				bodyLeanZero = true;
			}
			if (bodyLeanZero)
			{
				if (Input.GetKeyDown("left") || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2))
				{
					if (GUINavegation.paused)
					{
						return;
					}
					bodyLeanZero = false;
					navRef--;
					// When the track is rated or the rating is unavailable, left movement stays
					// within 0 to 2; otherwise it is on the star row and cannot go below 11 (first
					// star).
					if (rated || rating == -1)
					{
						if (navRef < 0)
						{
							navRef = 0;
						}
						if (navRef > 2)
						{
							navRef = 2;
						}
					}
					else
					{
						if (navRef < 11)
						{
							navRef = 11;
						}
					}
				}
			}
			if (bodyLeanZero)
			{
				if (Input.GetKeyDown("right") || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2))
				{
					if (GUINavegation.paused)
					{
						return;
					}
					bodyLeanZero = false;
					navRef++;
					// In replay four buttons exist, so the right limit is 3; on the result screen
					// it is 2; on the star row it stops at 15 (fifth star).
					if (rated || rating == -1)
					{
						if (GUISettingss.isOnReplay)
						{
							if (navRef > 3)
							{
								navRef = 3;
							}
						}
						else
						{
							if (navRef > 2)
							{
								navRef = 2;
							}
						}
					}
					else
					{
						if (navRef > 15)
						{
							navRef = 15;
						}
					}
				}
			}
			if (Input.GetKeyDown("space") || InputManager.GetButtonDown("A", 1) || InputManager.GetButtonDown("A", 2))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				// navRef 0 restarts: single player reruns the level through LevelControl,
				// multiplayer reloads the "Game" scene.
				if (navRef == 0)
				{
					timecheck = false;
					videoSaved = false;
					startCounting = false;
					GUISettingss.isEndReached = false;
					timer = 0;
					if (GUISettingss.multiplayer)
					{
						LoadLevel("Game");
					}
					else
					{
						StartCoroutine_Auto(gameManager.RestartLevel());
					}
					isTimeBeaten = false;
				}
				// navRef 1 is Rewind during replay (stop playback) and otherwise Replay, which
				// prepares the level and restarts playback after StopPlay's one-second pause.
				if (navRef == 1)
				{
					if (GUISettingss.isOnReplay)
					{
						Recorder.Instance.StopPlayBack();
					}
					else
					{
						videoSaved = false;
						startCounting = false;
						StartCoroutine_Auto(gameManager.PrepareForReplay());
						isTimeBeaten = false;
						GUISettingss.isOnReplay = true;
						StartCoroutine_Auto(StopPlay(true));
					}
				}
				// navRef 2 toggles play and pause during replay, and is Next Track on the result
				// screen.
				if (navRef == 2)
				{
					if (GUISettingss.isOnReplay)
					{
						if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
						{
							Recorder.Instance.StartPlayback(true);
						}
						else
						{
							Recorder.Instance.PausePlayBack();
						}
					}
					else
					{
						GoToNextTrack();
						return;
					}
				}
				if (navRef == 3 && GUISettingss.isOnReplay)
				{
					GoToNextTrack();
					return;
				}
				// Star focus 11 to 15 sends ratings 1 to 5, e.g. navRef 13 gives SetRating(3);
				// otherwise the index is pulled back so that above 2 becomes 2 and below 1 becomes
				// 3.
				if (!rated && (navRef > 10 && navRef < 16))
				{
					StartCoroutine_Auto(SetRating(navRef - 10));
				}
				else
				{
					if (navRef > 2)
					{
						navRef = 2;
					}
					if (navRef < 1)
					{
						navRef = 3;
					}
				}
			}
		}
		// Rising edge of camera readiness shows "GO" and clears it after 12 seconds; a later
		// falling edge shows "Ready" again.
		if (GUISettingss.isCameraReady && !prevcamReady)
		{
			titlestate = "GO";
			firstpass = false;
			StartCoroutine_Auto(TimedTitleChange(string.Empty, 12));
		}
		if (!GUISettingss.isCameraReady && prevcamReady && !firstpass)
		{
			titlestate = "Ready";
		}
		prevcamReady = GUISettingss.isCameraReady;
	}
	
	/// <summary>
	/// Moves to the next entry of the list that matches the current track type, wrapping to the
	/// start, and reloads the game scene for it.
	/// </summary>
	public virtual void GoToNextTrack()
	{
		timecheck = false;
		GUISettingss.listIndex++;
		supLimit = 0;
		// ORIGINAL uses trackList, ONLINE uses onlineTrackList, and any other type uses
		// customTrackList.
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			supLimit = GUISettingss.trackList.Length;
		}
		else
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				supLimit = GUISettingss.onlineTrackList.Length;
			}
			else
			{
				supLimit = GUISettingss.customTrackList.Length;
			}
		}
		// Example: with 5 tracks and listIndex going from 4 to 5, the index wraps to 0.
		if (GUISettingss.listIndex >= supLimit)
		{
			GUISettingss.listIndex = 0;
		}
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
		}
		else
		{
			if (GUISettingss.trackType == Track.ONLINE_TYPE)
			{
				GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
				// Online entries are "|"-separated; the second field, trimmed, becomes the "by: "
				// author text, and entries without it show "by: N/A".
				string[] infoOnline = GUISettingss.longOnlineTrackList[GUISettingss.listIndex].Split(new char[] { "|"[0] });
				if (infoOnline.Length > 1)
				{
					GUISettingss.trackAuthor = RuntimeServices.op_Addition("by: ", infoOnline[1].Trim());
				}
				else
				{
					GUISettingss.trackAuthor = "by: N/A";
				}
				// On ps3 with restricted or chat-restricted accounts, tracks by any author other
				// than the one compared here send the player to the Settings scene instead of
				// loading.
				if (GUISettingss.ps3)
				{
					if (GUISettingss.restricted || GUISettingss.chatRestricted)
					{
						if (GUISettingss.trackAuthor != "by: quabeTix")
						{
							LoadLevel("Settings");
							return;
						}
					}
				}
			}
			else
			{
				GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
			}
		}
		// Cleared before loading so the new scene does not open on the result screen.
		GUISettingss.isEndReached = false;
		LoadLevel("Game");
	}
	
	public virtual void OnGUI()
	{
		// Tracks needing a newer version show only this message and nothing else of the HUD.
		if (GUISettingss.isTrackOfNewVersion)
		{
			GUI.skin = windowSkin;
			// Screens wider than 1200 px use the HD styles and sit 60 px above the bottom edge
			// instead of 40.
			if (Screen.width > 1200)
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 60), 600, 20), RuntimeServices.op_Addition(RuntimeServices.op_Addition("The track ", GUISettingss.trackName), " requires a new version of Motorbike"), trackStyleHD);
			}
			else
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 40), 600, 20), RuntimeServices.op_Addition(RuntimeServices.op_Addition("The track ", GUISettingss.trackName), " requires a new version of Motorbike"), trackStyle);
			}
		}
		else
		{
			GUI.skin = normalSkin;
			// While a video is being saved the running timer is replaced by a small logo.
			if (!VideoControl.saveVideo)
			{
				if (Screen.width > 1200)
				{
					if (GUISettingss.gameMode == 0)
					{
						GUI.Label(new Rect(60, (Screen.height - 60), 250, 20), RuntimeServices.op_Addition("Time: ", FormatTime(timer)), timerStyleHD);
					}
				}
				else
				{
					if (GUISettingss.gameMode == 0)
					{
						GUI.Label(new Rect(40, (Screen.height - 40), 200, 20), RuntimeServices.op_Addition("Time: ", FormatTime(timer)), timerStyle);
					}
				}
			}
			else
			{
				GUI.Label(new Rect(10, (Screen.height - 60), 168, 60), logoMini);
			}
			if (Screen.width > 1200)
			{
				// 6000 is the value GetTrackTime returns when no best time is stored, so the Best
				// label only appears for tracks with a record.
				if ((bestTime < 6000) && !VideoControl.saveVideo && GUISettingss.gameMode == 0)
				{
					GUI.Label(new Rect(Screen.width - 310, (Screen.height - 60), 250, 20), RuntimeServices.op_Addition("Best: ", FormatTime(bestTime)), timerStyle2HD);
				}
			}
			else
			{
				if ((bestTime < 6000) && !VideoControl.saveVideo && GUISettingss.gameMode == 0)
				{
					GUI.Label(new Rect(Screen.width - 240, (Screen.height - 40), 200, 20), RuntimeServices.op_Addition("Best: ", FormatTime(bestTime)), timerStyle2);
				}
			}
			// The centre slot shows the saving warning while GUINavegation.saving is set, else the
			// title text in game mode 0.
			if (Screen.width > 1200)
			{
				if (GUINavegation.saving)
				{
					GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 60), 600, 20), "Saving progress. Do not turn off the system", trackStyleHD);
				}
				else
				{
					if (GUISettingss.gameMode == 0)
					{
						GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 60), 600, 20), titlestate, trackStyleHD);
					}
				}
			}
			else
			{
				if (GUINavegation.saving)
				{
					GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 40), 600, 20), "Saving progress. Do not turn off the system", trackStyle);
				}
				else
				{
					if (GUISettingss.gameMode == 0)
					{
						GUI.Label(new Rect(Screen.width * 0.5f - 300, (Screen.height - 40), 600, 20), titlestate, trackStyle);
					}
				}
			}
			if (!isInstructionsGone)
			{
				if (GUISettingss.ps3)
				{
					GUI.skin = emptySkin;
					// Draws a 16:9 image as tall as the screen and horizontally centred; e.g. at
					// height 720 it is 1280 wide and starts at width/2 - 640 (integer division).
					GUI.DrawTexture(new Rect(Screen.width * 0.5f - Screen.height * 16 / 18, 0, Screen.height * 16 / 9, Screen.height), instructionsPS3, ScaleMode.StretchToFill, true, 0);
				}
				else
				{
					GUI.skin = emptySkin;
					GUI.Label(new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 240, 800, 480), instructionsImage);
				}
			}
			if (GUISettingss.isEndReached)
			{
				if (GUISettingss.isOnReplay)
				{
					// While saving video, videoSaved flips to true once the recorder reports the
					// playback ended; the upload panel below then appears when saving stops.
					if (VideoControl.saveVideo)
					{
						if (Recorder.Instance.IsPlaybackEnded)
						{
							videoSaved = true;
						}
					}
					else
					{
						if (videoSaved)
						{
							GUI.Box(new Rect(Screen.width * 0.5f - 150, mainCamera.pixelHeight * 0.5f - 80, 300, 160), string.Empty);
							GUI.Label(new Rect(Screen.width * 0.5f - 55, Screen.height * 0.5f - 55, 140, 30), "Upload Video Sites");
							GUI.skin = leftSkin;
							if (GUI.Button(new Rect(Screen.width * 0.5f - 80, Screen.height * 0.5f - 30, 80, 30), "YouTube"))
							{
								Application.OpenURL("http://upload.youtube.com/my_videos_upload");
							}
							GUI.skin = rightSkin;
							if (GUI.Button(new Rect(Screen.width * 0.5f - 0, Screen.height * 0.5f - 30, 80, 30), "Facebook"))
							{
								Application.OpenURL("http://www.facebook.com");
							}
							GUI.skin = leftSkin;
							if (GUI.Button(new Rect(Screen.width * 0.5f - 80, Screen.height * 0.5f + 30, 80, 30), "Restart"))
							{
								timecheck = false;
								videoSaved = false;
								Recorder.Instance.StartPlayback(true);
								startCounting = false;
								GUISettingss.isEndReached = false;
								timer = 0;
								if (GUISettingss.multiplayer)
								{
									LoadLevel("Game");
								}
								else
								{
									StartCoroutine_Auto(gameManager.RestartLevel());
								}
								isTimeBeaten = false;
							}
							GUI.skin = rightSkin;
							if (GUI.Button(new Rect(Screen.width * 0.5f + 0, Screen.height * 0.5f + 30, 80, 30), "Next Track"))
							{
								GoToNextTrack();
							}
						}
						else
						{
							if (!GUISettingss.ps3)
							{
								GUI.Box(new Rect(Screen.width * 0.5f - 200, mainCamera.pixelHeight - 80, 400, 100), string.Empty);
								GUI.skin = leftSkin;
								if (GUI.Button(new Rect(Screen.width * 0.5f - 120, (Screen.height - 30), 80, 30), "Restart"))
								{
									timecheck = false;
									videoSaved = false;
									startCounting = false;
									GUISettingss.isEndReached = false;
									timer = 0;
									if (GUISettingss.multiplayer)
									{
										LoadLevel("Game");
									}
									else
									{
										StartCoroutine_Auto(gameManager.RestartLevel());
									}
									isTimeBeaten = false;
								}
								GUI.skin = centralSkin;
								// Save Video is disabled in full-screen mode; GUI.enabled is
								// restored right after so later controls stay active.
								if (Screen.fullScreen)
								{
									GUI.enabled = false;
								}
								if (GUI.Button(new Rect(Screen.width * 0.5f - 40, (Screen.height - 30), 80, 30), "Save Video"))
								{
									videoSaved = false;
									VideoControl.saveVideo = true;
									startCounting = false;
									StartCoroutine_Auto(gameManager.PrepareForReplay());
									isTimeBeaten = false;
									GUISettingss.isOnReplay = true;
									StartCoroutine_Auto(StopPlay(false));
								}
								if (Screen.fullScreen)
								{
									GUI.enabled = true;
								}
								GUI.skin = rightSkin;
								if (GUI.Button(new Rect(Screen.width * 0.5f + 40, (Screen.height - 30), 80, 30), "Next Track"))
								{
									GoToNextTrack();
								}
								GUI.skin = leftSkin;
								// playbackImgs is indexed 0 = play, 1 = pause, 2 = stop.
								if (GUI.Button(new Rect(Screen.width * 0.5f - 60, (Screen.height - 70), 60, 30), playbackImgs[2]))
								{
									Recorder.Instance.StopPlayBack();
								}
								GUI.skin = rightSkin;
								if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
								{
									if (GUI.Button(new Rect(Screen.width * 0.5f + 0, (Screen.height - 70), 60, 30), playbackImgs[0]))
									{
										Recorder.Instance.StartPlayback(true);
									}
								}
								else
								{
									if (GUI.Button(new Rect(Screen.width * 0.5f + 0, (Screen.height - 70), 60, 30), playbackImgs[1]))
									{
										Recorder.Instance.PausePlayBack();
									}
								}
							}
							else
							{
								if (GUINavegation.paused)
								{
									GUI.enabled = false;
								}
								GUI.skin = leftSkinPS3;
								// Each one-cell SelectionGrid is passed navRef minus its own
								// offset: it is highlighted only when navRef equals that offset, a
								// click returns 0 and so sets navRef to the offset, and otherwise
								// it returns the value it was given, leaving navRef unchanged.
								navRef = GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 360, (Screen.height - 96), 180, 96), navRef, new string[] { "Restart" }, 1);
								GUI.skin = centralSkinPS3;
								navRef = 1 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 180, (Screen.height - 96), 180, 96), navRef - 1, new string[] { "Rewind" }, 1);
								if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
								{
									navRef = 2 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 0, (Screen.height - 96), 180, 96), navRef - 2, new string[] { "Play" }, 1);
								}
								else
								{
									navRef = 2 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 0, (Screen.height - 96), 180, 96), navRef - 2, new string[] { "Pause" }, 1);
								}
								GUI.skin = rightSkinPS3;
								navRef = 3 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f + 180, (Screen.height - 96), 180, 96), navRef - 3, new string[] { "Next Track" }, 1);
								GUI.enabled = true;
							}
						}
					}
				}
				else
				{
					// Game mode 2 moves the buttons up (68 px on ps3, 35 px otherwise) to make
					// room for the two-line winner/loser text.
					int offset = 0;
					if (GUISettingss.ps3)
					{
						if (GUISettingss.gameMode == 2)
						{
							offset = -68;
						}
						if (GUINavegation.paused)
						{
							GUI.enabled = false;
						}
						string aux = DisplayMessage();
						// Eight black copies offset by 3 px around the centre, followed by the
						// coloured copy on top, draw the message with a dark outline.
						GUI.Label(new Rect(Screen.width * 0.5f - 203, Screen.height * 0.5f - 100, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 103, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 197, Screen.height * 0.5f - 100, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 97, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 203, Screen.height * 0.5f - 103, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 197, Screen.height * 0.5f - 103, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 197, Screen.height * 0.5f - 97, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 203, Screen.height * 0.5f - 97, 400, 300), aux, messageBlackPS3);
						GUI.Label(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.5f - 100, 400, 300), aux, messageSTylePS3);
						if (GUISettingss.gameMode == 0)
						{
							// Started on every GUI event while this screen shows; the timecheck
							// flag makes only the first run record the time and query the server.
							StartCoroutine_Auto(UpdateTrackTime());
						}
						GUI.skin = leftSkinPS3;
						navRef = GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 270, Screen.height * 0.5f + 20 + offset, 180, 96), navRef, new string[] { "Restart" }, 1);
						GUI.skin = centralSkinPS3;
						navRef = 1 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 90, Screen.height * 0.5f + 20 + offset, 180, 96), navRef - 1, new string[] { "Replay" }, 1);
						GUI.skin = rightSkinPS3;
						navRef = 2 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f + 90, Screen.height * 0.5f + 20 + offset, 180, 96), navRef - 2, new string[] { "Next Track" }, 1);
						GUI.enabled = true;
					}
					else
					{
						if (GUISettingss.gameMode == 2)
						{
							offset = -35;
						}
						// Box height depends on track type: 300 for online (room for rating), 240
						// for original, 200 for custom.
						if (GUISettingss.trackType == Track.ONLINE_TYPE)
						{
							GUI.Box(new Rect(Screen.width * 0.5f - 200, mainCamera.pixelHeight * 0.5f - 100 + offset, 400, 300), string.Empty);
						}
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
						{
							GUI.Box(new Rect(Screen.width * 0.5f - 200, mainCamera.pixelHeight * 0.5f - 100 + offset, 400, 240), string.Empty);
						}
						if (GUISettingss.trackType == Track.CUSTOM_TYPE)
						{
							GUI.Box(new Rect(Screen.width * 0.5f - 200, mainCamera.pixelHeight * 0.5f - 100 + offset, 400, 200), string.Empty);
						}
						GUI.Label(new Rect(Screen.width * 0.5f - 120, Screen.height * 0.5f - 60, 240, 300), DisplayMessage(), messageSTyle);
						if (GUISettingss.gameMode == 0)
						{
							StartCoroutine_Auto(UpdateTrackTime());
						}
						GUI.skin = leftSkin;
						if (GUI.Button(new Rect(Screen.width * 0.5f - 160, Screen.height * 0.5f + 20 + offset, 80, 30), "Restart"))
						{
							timecheck = false;
							videoSaved = false;
							startCounting = false;
							GUISettingss.isEndReached = false;
							timer = 0;
							if (GUISettingss.multiplayer)
							{
								LoadLevel("Game");
							}
							else
							{
								StartCoroutine_Auto(gameManager.RestartLevel());
							}
							isTimeBeaten = false;
						}
						GUI.skin = centralSkin;
						if (GUI.Button(new Rect(Screen.width * 0.5f - 80, Screen.height * 0.5f + 20 + offset, 80, 30), "Replay"))
						{
							videoSaved = false;
							startCounting = false;
							StartCoroutine_Auto(gameManager.PrepareForReplay());
							isTimeBeaten = false;
							GUISettingss.isOnReplay = true;
							StartCoroutine_Auto(StopPlay(true));
						}
						if (Screen.fullScreen)
						{
							GUI.enabled = false;
						}
						if (GUI.Button(new Rect(Screen.width * 0.5f - 0, Screen.height * 0.5f + 20 + offset, 80, 30), "Save Video"))
						{
							videoSaved = false;
							VideoControl.saveVideo = true;
							startCounting = false;
							StartCoroutine_Auto(gameManager.PrepareForReplay());
							isTimeBeaten = false;
							GUISettingss.isOnReplay = true;
							// Unlike the Replay button, this starts playback directly without
							// StopPlay's one-second delay.
							Recorder.Instance.StartPlayback(false);
						}
						if (Screen.fullScreen)
						{
							GUI.enabled = true;
						}
						GUI.skin = rightSkin;
						if (GUI.Button(new Rect(Screen.width * 0.5f + 80, Screen.height * 0.5f + 20 + offset, 80, 30), "Next Track"))
						{
							GoToNextTrack();
						}
					}
					// The post buttons appear only if GetSocialStatus enabled at least one
					// network; the one not enabled is drawn greyed out.
					if (GUISettingss.trackType != Track.CUSTOM_TYPE)
					{
						if (facebook || twitter)
						{
							if (GUISettingss.gameMode == 0)
							{
								GUI.Label(new Rect(Screen.width * 0.5f - 65, Screen.height * 0.5f + 60, 180, 30), "Post your Achievement");
								if (!facebook)
								{
									GUI.enabled = false;
								}
								GUI.skin = leftSkin;
								if (GUI.Button(new Rect(Screen.width * 0.5f - 80, Screen.height * 0.5f + 90, 80, 30), "Facebook"))
								{
									// Example: track "Big Jump" finished in 62.25 s is sent as
									// "Big*Jump*in*01:02:25".
									string fbTrack = RuntimeServices.op_Addition(RuntimeServices.op_Addition(GUISettingss.trackName.Replace(" ", "*"), "*in*"), FormatTime(timer));
									Application.OpenURL(RuntimeServices.op_Addition("http://www.gamesite.example/Motorbike/facebook/fbpost.php?mototime=", fbTrack));
								}
								if (!facebook)
								{
									GUI.enabled = true;
								}
								if (!twitter)
								{
									GUI.enabled = false;
								}
								GUI.skin = rightSkin;
								if (GUI.Button(new Rect(Screen.width * 0.5f - 0, Screen.height * 0.5f + 90, 80, 30), "Twitter"))
								{
									string tweetTrack = RuntimeServices.op_Addition(RuntimeServices.op_Addition(GUISettingss.trackName.Replace(" ", "*"), "*in*"), FormatTime(timer));
									Application.OpenURL(RuntimeServices.op_Addition("http://www.gamesite.example/Motorbike/twitter/tweet.php?mototime=", tweetTrack));
								}
								if (!twitter)
								{
									GUI.enabled = true;
								}
							}
						}
					}
					// Rating row shows for online tracks in game modes 0 and 1 once a rating
					// exists (rating above -1).
					if (!(rating <= -1) && GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.gameMode < 2)
					{
						if (GUISettingss.ps3)
						{
							if (!rated)
							{
								GUI.Label(new Rect(Screen.width * 0.5f - 103, Screen.height * 0.5f + 143, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 103, Screen.height * 0.5f + 140, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 103, Screen.height * 0.5f + 137, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f + 143, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f + 137, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 97, Screen.height * 0.5f + 143, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 97, Screen.height * 0.5f + 140, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 97, Screen.height * 0.5f + 137, 200, 30), "Rate this Track", messageBlackPS3);
								GUI.Label(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.5f + 140, 200, 30), "Rate this Track", messageSTylePS3);
							}
							GUI.skin = emptySkin;
							GUI.Box(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 170, 30, 30), stars[0]);
							GUI.Box(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 170, 30, 30), stars[1]);
							GUI.Box(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 170, 30, 30), stars[2]);
							GUI.Box(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 170, 30, 30), stars[3]);
							GUI.Box(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 170, 30, 30), stars[4]);
							if (!rated && (navRef > 10 && navRef < 16))
							{
								GUI.skin = emptySkinPS3;
								// Same offset trick as the button grids, mapping the five star
								// cells to navRef 11 through 15.
								navRef = 11 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 170, 30, 30), navRef - 11, new string[] { string.Empty }, 1);
								navRef = 12 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 170, 30, 30), navRef - 12, new string[] { string.Empty }, 1);
								navRef = 13 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 170, 30, 30), navRef - 13, new string[] { string.Empty }, 1);
								navRef = 14 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 170, 30, 30), navRef - 14, new string[] { string.Empty }, 1);
								navRef = 15 + GUI.SelectionGrid(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 170, 30, 30), navRef - 15, new string[] { string.Empty }, 1);
							}
						}
						else
						{
							if (!rated)
							{
								GUI.Label(new Rect(Screen.width * 0.5f - 40, Screen.height * 0.5f + 130, 100, 30), "Rate this Track");
							}
							GUI.skin = emptySkin;
							GUI.Box(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 150, 30, 30), stars[0]);
							GUI.Box(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 150, 30, 30), stars[1]);
							GUI.Box(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 150, 30, 30), stars[2]);
							GUI.Box(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 150, 30, 30), stars[3]);
							GUI.Box(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 150, 30, 30), stars[4]);
							// Invisible buttons laid over the star boxes; clicking the k-th star
							// sends rating k.
							if (!rated)
							{
								if (GUI.Button(new Rect(Screen.width * 0.5f - 75, Screen.height * 0.5f + 150, 30, 30), string.Empty))
								{
									StartCoroutine_Auto(SetRating(1));
								}
								if (GUI.Button(new Rect(Screen.width * 0.5f - 45, Screen.height * 0.5f + 150, 30, 30), string.Empty))
								{
									StartCoroutine_Auto(SetRating(2));
								}
								if (GUI.Button(new Rect(Screen.width * 0.5f - 15, Screen.height * 0.5f + 150, 30, 30), string.Empty))
								{
									StartCoroutine_Auto(SetRating(3));
								}
								if (GUI.Button(new Rect(Screen.width * 0.5f + 15, Screen.height * 0.5f + 150, 30, 30), string.Empty))
								{
									StartCoroutine_Auto(SetRating(4));
								}
								if (GUI.Button(new Rect(Screen.width * 0.5f + 45, Screen.height * 0.5f + 150, 30, 30), string.Empty))
								{
									StartCoroutine_Auto(SetRating(5));
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Window body for a 250-wide GUI.Window; both the Ok button and the small corner button load
	/// the Settings scene.
	/// </summary>
	public virtual void DisplayLoadingErrorWindow(int windowID)
	{
		GUI.Label(new Rect(20, 50, 210, 100), RuntimeServices.op_Addition(RuntimeServices.op_Addition("The track ", GUISettingss.trackName), " requires a new version of Motorbike, please Update to the newest version"));
		if (GUI.Button(new Rect(95, 120, 60, 30), "Ok"))
		{
			Application.LoadLevel("Settings");
		}
		// Resets to the default skin so the corner button uses built-in styling.
		GUI.skin = null;
		// The corner button is placed at x 230 (right edge) on Windows and x 5 (left edge)
		// elsewhere.
		if (GUI.Button(new Rect(!isWindows ? 5 : 230, 5, 13, 13), string.Empty))
		{
			Application.LoadLevel("Settings");
		}
		GUI.DragWindow();
	}
	
	/// <summary>
	/// Formats seconds as minutes:seconds:hundredths, e.g. 125.5 gives minutes 2, seconds 5,
	/// fraction 50, so "02:05:50". Minutes are not capped, so 6000 s formats as "100:00:00".
	/// Results are also kept in the minutes, seconds and fracSec fields.
	/// </summary>
	public virtual string FormatTime(float dataTime)
	{
		minutes = (int)(dataTime * 0.016666668f);
		seconds = (int)(dataTime % 60);
		fracSec = (int)((dataTime - Mathf.Floor(dataTime)) * 100);
		return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fracSec);
	}
	
	/// <summary>
	/// Builds the result text: mode 0 shows the new best time or completion plus bestonline, mode 1
	/// a fixed congratulation, and mode 2 "Winner" and "Loser" placed by EndSensor.winner (1 or 2,
	/// other values give empty text).
	/// </summary>
	public virtual string DisplayMessage()
	{
		string aux;
		if (GUISettingss.gameMode == 0)
		{
			aux = isTimeBeaten ? RuntimeServices.op_Addition("Track Completed\n\nNew best time: ", FormatTime(timer)) : RuntimeServices.op_Addition("Track Completed", bestonline);
		}
		else
		{
			if (GUISettingss.gameMode == 1)
			{
				aux = "Track Completed\n\nCongratulations!";
			}
			else
			{
				aux = string.Empty;
				if (GUISettingss.gameMode == 2)
				{
					if (EndSensor.winner == 1)
					{
						aux = "Winner\n\n\n\n\n\nLoser";
					}
					else if (EndSensor.winner == 2)
					{
						aux = "Loser\n\n\n\n\n\nWinner";
					}
				}
			}
		}
		return aux;
	}
	
	/// <summary>
	/// Linear search of "name|time" entries for the current track name. It leaves the matching
	/// index or the list length in iter, and returns the parsed time or 6000 when absent. Example:
	/// "Hill|42.5" yields 42.5.
	/// </summary>
	public virtual float GetTrackTime()
	{
		string aux2 = string.Empty;
		iter = GUISettingss.trackTimeList.length;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			aux2 = ((string)GUISettingss.trackTimeList[i]).Split(new char[] { "|"[0] })[0];
			if (aux2.Equals(GUISettingss.trackName))
			{
				iter = i;
				break;
			}
		}
		// Only the first "|"-separated field is compared and only the second is parsed, so extra
		// fields are ignored.
		return (iter >= GUISettingss.trackTimeList.length) ? 6000 : UnityBuiltins.parseFloat(((string)GUISettingss.trackTimeList[iter]).Split(new char[] { "|"[0] })[1]);
	}
	
	public virtual System.Collections.IEnumerator UpdateTrackTime()
	{
		if (!timecheck)
		{
			timecheck = true;
			if (quitFlag)
			{
				yield break;
			}
			// A strictly lower time replaces the stored entry at index iter and marks the run as a
			// new best.
			if (!(timer >= bestTime))
			{
				bestTime = timer;
				GUISettingss.trackTimeList[iter] = RuntimeServices.op_Addition(RuntimeServices.op_Addition(GUISettingss.trackName, "|"), timer.ToString());
				isTimeBeaten = true;
			}
			// Custom tracks skip the online lookup; original and online tracks ask the server for
			// the best time across all players.
			if (GUISettingss.trackType != Track.CUSTOM_TYPE)
			{
				if (!GUISettingss.netAccess || GUISettingss.restricted)
				{
					bestonline = string.Empty;
					yield break;
				}
				// The request carries an MD5 of the time string plus a fixed suffix, sent with the
				// track name (spaces as underscores) and the time.
				string hash = Md5.Md5Sum(RuntimeServices.op_Addition(timer.ToString(), "HASH_SALT_PLACEHOLDER"));
				WWW gettime = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://www.trackserver.example/Motorbike/GetTime.php?Track=", GUISettingss.trackName.Replace(" ", "_")), "&Time="), timer), "&Hash="), hash));
				yield return gettime;
				if (gettime.error != null)
				{
					bestonline = string.Empty;
				}
				else
				{
					// The response body is parsed as a time in seconds; any request error leaves
					// bestonline empty.
					bestonline = RuntimeServices.op_Addition("\n\nAll Players Best: ", FormatTime(UnityBuiltins.parseFloat(gettime.text)));
				}
			}
		}
	}
	
	/// <summary>
	/// Stops the recorder, waits one scaled second, then restarts playback with or without sound.
	/// </summary>
	public virtual System.Collections.IEnumerator StopPlay(bool withSound)
	{
		Recorder.Instance.StopPlayBack();
		yield return new WaitForSeconds(1);
		Recorder.Instance.StartPlayback(withSound);
	}
	
	/// <summary>
	/// Maps rating to five star textures: star i is full when rating &gt; i - 0.25, half when &gt;
	/// i - 0.75, else empty; ps3 uses the Y texture set. Example: 3.4 gives full, full, full, half,
	/// empty, and -1 gives all empty.
	/// </summary>
	public virtual void RatingToStars()
	{
		int ratingUsed;
		if (GUISettingss.ps3)
		{
			ratingUsed = 1;
			for (; ratingUsed < 6; ratingUsed++)
			{
				if (!(rating <= ratingUsed - 0.25f))
				{
					stars[ratingUsed - 1] = fullstarY;
				}
				else
				{
					if (!(rating <= ratingUsed - 0.75f))
					{
						stars[ratingUsed - 1] = halfstarY;
					}
					else
					{
						stars[ratingUsed - 1] = emptystarY;
					}
				}
			}
		}
		else
		{
			ratingUsed = 1;
			for (; ratingUsed < 6; ratingUsed++)
			{
				if (!(rating <= ratingUsed - 0.25f))
				{
					stars[ratingUsed - 1] = fullstar;
				}
				else
				{
					if (!(rating <= ratingUsed - 0.75f))
					{
						stars[ratingUsed - 1] = halfstar;
					}
					else
					{
						stars[ratingUsed - 1] = emptystar;
					}
				}
			}
		}
	}
	
	public virtual System.Collections.IEnumerator GetRating()
	{
		// Without net access, or when restricted, the rating is marked unavailable and the star
		// textures are not refreshed.
		if (!GUISettingss.netAccess || GUISettingss.restricted)
		{
			rating = -1;
			yield break;
		}
		// Spaces in the track name become underscores for the query, and the request carries an
		// MD5 of that name plus a fixed suffix.
		string Track = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(RuntimeServices.op_Addition(Track, "HASH_SALT_PLACEHOLDER"));
		WWW getrating = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://www.trackserver.example/Motorbike/GetRating.php?Track=", Track), "&Hash="), hash));
		yield return getrating;
		if (getrating.error != null)
		{
			rating = -1;
		}
		else
		{
			rating = UnityBuiltins.parseFloat(getrating.text);
		}
		RatingToStars();
	}
	
	/// <summary>
	/// Sends a 1 to 5 star rating and takes the server's reply as the new average. Every outcome
	/// sets rated = true and moves focus back to the buttons: navRef 3 after a failure and 2 after
	/// success or when no rating was available.
	/// </summary>
	public virtual System.Collections.IEnumerator SetRating(int myRating)
	{
		if (!GUISettingss.netAccess || GUISettingss.restricted)
		{
			rating = -1;
			navRef = 3;
			rated = true;
			yield break;
		}
		// No rating was fetched earlier, so nothing is sent; the row just closes.
		if (rating == -1)
		{
			navRef = 2;
			rated = true;
			RatingToStars();
			yield break;
		}
		string Track = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(RuntimeServices.op_Addition(Track, "HASH_SALT_PLACEHOLDER"));
		WWW setrating;
		// A failure while building the request is treated like a network error.
		try
		{
			setrating = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://www.trackserver.example/Motorbike/SetRating.php?Track=", Track), "&Rating="), myRating), "&Hash="), hash));
		}
		catch (System.Exception)
		{
			rating = -1;
			navRef = 3;
			rated = true;
			RatingToStars();
			yield break;
		}
		yield return setrating;
		// An error or an empty body counts as failure; otherwise the body is the updated rating.
		if (setrating.error != null || setrating.text.Length == 0)
		{
			rating = -1;
			navRef = 3;
			rated = true;
		}
		else
		{
			rating = UnityBuiltins.parseFloat(setrating.text);
			rated = true;
			navRef = 2;
			// Records the track so the next Start opens it as already rated.
			GUISettingss.ratedTracks.Push(GUISettingss.trackName);
		}
		RatingToStars();
	}
	
	/// <summary>
	/// Enables the Facebook and Twitter post buttons when the fetched text contains "facebook" or
	/// "twitter"; on a request error both stay false.
	/// </summary>
	public virtual System.Collections.IEnumerator GetSocialStatus()
	{
		WWW getsocial = new WWW("http://www.gamesite.example/Motorbike/socialdesktop.txt");
		yield return getsocial;
		if (!string.IsNullOrEmpty(getsocial.error))
		{
		}
		else
		{
			if (getsocial.text.IndexOf("facebook") > -1)
			{
				facebook = true;
			}
			if (getsocial.text.IndexOf("twitter") > -1)
			{
				twitter = true;
			}
		}
	}
	
	/// <summary>
	/// Single path for scene loads made by this class's buttons and GoToNextTrack.
	/// </summary>
	public virtual void LoadLevel(string level)
	{
		Application.LoadLevel(level);
	}
	
	public virtual void Main()
	{
	}
}
