/*
 * Runs a setup screen for picking rider, bike, track, landscape and options, and keeps the picks
 * in public static fields. Update turns keyboard, pad (through InputManager) and mouse-edge input
 * into changes of navRef, settingsGroup and the picked values. OnGUI draws one of two layouts
 * inside a group that AnimateGroup slides sideways: a scaled layout when ps3 is set, and a desktop
 * layout otherwise. Moving to a track starts UpdateTrackImage, which loads the track's preview
 * from a built-in, custom, cached or downloaded source and stamps a mark on completed tracks.
 * Online tracks also fetch a star rating through GetRating2. The flags isOnlineTrackLoaded,
 * isPS3TrackLoaded and isDownloadingRating act as busy locks that block list moves until a load or
 * rating request ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The public skins, textures and render textures are set on the component in the scene; the static
/// settings take their values from their initialisers and from Start.
/// </summary>
[Serializable]
public class GUISettingss : MonoBehaviour
{
	[NonSerialized]
	public static Array originalTracksAssets;

	[NonSerialized]
	public static bool isLineEdit = true;

	[NonSerialized]
	public static float maxCubeHeight = 1200f;

	[NonSerialized]
	public static float maxLineHeight = 1200f;

	[NonSerialized]
	public static float lineWidth = 100f;

	[NonSerialized]
	public static float blockSize = 160f;

	[NonSerialized]
	public static float deltaObjectPos = 20f;

	[NonSerialized]
	public static float maxObstacleAngle = 30f;

	[NonSerialized]
	public static float obstacleRotation = 22.5f;

	[NonSerialized]
	public static float gridSeparation = 50f;

	[NonSerialized]
	public static int maximumTotalWeight = 110;

	[NonSerialized]
	public static bool retrace = false;

	[NonSerialized]
	public static bool lineEnded;

	[NonSerialized]
	public static bool isObjectInstanced;

	[NonSerialized]
	public static Rect objectsWindowRect;

	[NonSerialized]
	public static bool isSaving;

	[NonSerialized]
	public static bool isLoading;

	[NonSerialized]
	public static bool isHelping;

	[NonSerialized]
	public static bool isTakingImage;

	[NonSerialized]
	public static bool isLoadingFiles;

	[NonSerialized]
	public static Array selectedObjects;

	[NonSerialized]
	public static bool isTerrainLoaded;

	[NonSerialized]
	public static bool isGhostByke;

	[NonSerialized]
	public static int currentTotalWeight;

	[NonSerialized]
	public static bool isPlayStarted;

	[NonSerialized]
	public static bool isPlayStarted2;

	[NonSerialized]
	public static bool isCameraReady;

	[NonSerialized]
	public static bool isCameraReady2;

	[NonSerialized]
	public static bool canPlay;

	[NonSerialized]
	public static bool isPilotCrashed;

	[NonSerialized]
	public static bool isPilot2Crashed;

	[NonSerialized]
	public static bool isEndReached;

	[NonSerialized]
	public static float minCamPosZ = -600f;

	[NonSerialized]
	public static float maxCamPosZ = -3000f;

	[NonSerialized]
	public static float limCamPosX = 2250f;

	[NonSerialized]
	public static float limCamPosY = 1300f;

	[NonSerialized]
	public static float cameraSpeed = 400f;

	[NonSerialized]
	public static int selectedTerrain;

	/// <summary>
	/// Chooses which list listIndex points into; it is compared with Track.ORIGINAL_TYPE,
	/// ONLINE_TYPE and CUSTOM_TYPE and is clamped to the positions of the three entries of
	/// trackTypes.
	/// </summary>
	[NonSerialized]
	public static int trackType;

	/// <summary>
	/// Keeps spaces; the loaders turn spaces into underscores, so this default becomes
	/// "01_-_Basics_Bumps" when it is handed to Track.
	/// </summary>
	[NonSerialized]
	public static string trackName = "01 - Basics_Bumps";

	[NonSerialized]
	public static string[] trackList;

	[NonSerialized]
	public static string[] onlineTrackList;

	[NonSerialized]
	public static string[] customTrackList;

	[NonSerialized]
	public static string[] ps3TrackList;

	[NonSerialized]
	public static string[] longOnlineTrackList;

	[NonSerialized]
	public static string[] longPS3TrackList;

	/// <summary>
	/// Position of the picked track in the list that trackType selects; each step clamps it to
	/// 0..Length-1 of that list.
	/// </summary>
	[NonSerialized]
	public static int listIndex;

	[NonSerialized]
	public static Vector3 checkpoint;

	[NonSerialized]
	public static Quaternion checkpointR;

	[NonSerialized]
	public static Array checkpoints;

	[NonSerialized]
	public static Vector3[] currentTrackPoints;

	[NonSerialized]
	public static GameObject radioStation;

	/// <summary>
	/// Each entry is a string whose first '|'-separated field is a track name; a name found here
	/// counts as completed for IsTrackCompleted.
	/// </summary>
	[NonSerialized]
	public static Array trackTimeList;

	[NonSerialized]
	public static float birdLimitX = 3000f;

	[NonSerialized]
	public static float birdLimitY = 1400f;

	[NonSerialized]
	public static float birdLimitZ = 1500f;

	/// <summary>
	/// Kept in 0..1 by the pad steps and by the sliders.
	/// </summary>
	[NonSerialized]
	public static float volumeFX = 1f;

	/// <summary>
	/// Kept in 0..0.5, half the range of volumeFX, by the pad steps and the sliders.
	/// </summary>
	[NonSerialized]
	public static float volumeBG = 0.5f;

	private string[] trackTypes = new string[3] { "Original", "Online", "Custom" };

	private int previousTrackType;

	[NonSerialized]
	public static int gameMode;

	private string[] selMode = new string[3] { "Single Player", "Cooperative", "Competitive" };

	private string[] selPilot = new string[4] { "Jason", "Ryan", "Zoe", "Kate" };

	private string[] selBike = new string[2] { "Trials", "Enduro" };

	/// <summary>
	/// Element 0 belongs to the first player and element 1 to the second. The buttons wrap pilot
	/// within selPilot, riderStyle within 0..3, bike within 0..1 and bikeStyle within 0..4.
	/// </summary>
	[NonSerialized]
	public static int[] pilot = new int[2];

	[NonSerialized]
	public static int[] bike = new int[2];

	[NonSerialized]
	public static int[] riderStyle = new int[2];

	[NonSerialized]
	public static int[] bikeStyle = new int[2];

	[NonSerialized]
	public static bool startNewGame = true;

	[NonSerialized]
	public static bool showInstructions = true;

	[NonSerialized]
	public static bool showShadows = true;

	[NonSerialized]
	public static bool showNavBar = true;

	[NonSerialized]
	public static bool showSetBar = true;

	/// <summary>
	/// Visible panel: 0 is pilot and bike, 1 is track, 2 is options, and 3 is the second pilot when
	/// multiplayer is set in the ps3 layout. Its change is what starts AnimateGroup.
	/// </summary>
	[NonSerialized]
	public static int settingsGroup = 1;

	[NonSerialized]
	public static bool fastRender;

	[NonSerialized]
	public static bool fasterRender;

	/// <summary>
	/// Virtual width of the ps3 layout; OnGUI scales the GUI matrix by Screen.width / widthLimit,
	/// so 1920 pixels gives a factor of 1.5.
	/// </summary>
	[NonSerialized]
	public static int widthLimit = 1280;

	[NonSerialized]
	public static bool nightMode;

	[NonSerialized]
	public static string trackAuthor = string.Empty;

	[NonSerialized]
	public static Vector2 trackScrollPos;

	/// <summary>
	/// Busy lock: UpdateTrackImage and RedownloadTrack clear it while a track loads, and track
	/// navigation and GetRating2 refuse to run until it is true again.
	/// </summary>
	[NonSerialized]
	public static bool isOnlineTrackLoaded = true;

	[NonSerialized]
	public static bool isPS3TrackLoaded = true;

	[NonSerialized]
	public static bool isTrackOfNewVersion;

	[NonSerialized]
	public static bool netbook;

	[NonSerialized]
	public static bool lite;

	[NonSerialized]
	public static bool ps3;

	[NonSerialized]
	public static bool firstTime;

	/// <summary>
	/// Height of the ps3 layout in virtual units, derived in OnGUI from widthLimit and the screen's
	/// aspect ratio.
	/// </summary>
	private float maxheight;

	private float maxwidth;

	public GUISkin skintop;

	public GUISkin skinmiddle;

	public GUISkin skinbottom;

	public GUISkin skinrest;

	public GUISkin skinleft;

	public GUISkin skincenter;

	public GUISkin skinright;

	public GUISkin skinImage;

	public GUISkin skinArrowLeft;

	public GUISkin skinArrowRight;

	public GUISkin emptySkin;

	public GUISkin skintitle;

	public Texture2D noImage;

	public Texture2D loadingImage;

	public Texture2D restrictedImage;

	public Texture2D checkedImage;

	public RenderTexture rendTexture;

	public RenderTexture rendTexture2;

	public GUISkin skinleftPS3;

	public GUISkin skincenterPS3;

	public GUISkin skinrightPS3;

	public GUISkin skintopPS3;

	public GUISkin skinmiddlePS3;

	public GUISkin skinbottomPS3;

	public GUISkin skinrestPS3;

	public GUISkin skinTracksPS3;

	public Texture2D frameImage;

	/// <summary>
	/// One Track object is reused across loads: its name and type are overwritten in place, or it
	/// is replaced when a track is built from downloaded data.
	/// </summary>
	private Track track;

	private string[] terrains = new string[4] { "Spring", "Summer", "Fall", "Winter" };

	private Texture2D trackImage;

	private float trackSliderPos;

	/// <summary>
	/// Highest slider value, recomputed each frame as the length of the current list minus one.
	/// </summary>
	private float trackSliderMaxPos;

	private float prevTrackSliderPos;

	[NonSerialized]
	public static bool isImageLoaded;

	private bool isOnlineListLoaded;

	private bool isPS3ListLoaded;

	private bool isTrackFound;

	[NonSerialized]
	public static Array ratedTracks = new Array();

	[NonSerialized]
	public static bool isOnReplay;

	/// <summary>
	/// Rating of the current online track; -1 means none, and OnGUI draws stars only when it is
	/// above 0.
	/// </summary>
	private float rating;

	/// <summary>
	/// Loop counter shared by IsTrackCompleted, ResetCompletedTrack and RatingToStars, so none of
	/// them may call another while looping.
	/// </summary>
	private int i;

	[NonSerialized]
	public static bool multiplayer;

	private string pair;

	private string trackRanking;

	private string hash;

	/// <summary>
	/// Name shown on screen. FixTrackName may rewrite its first letter, so it can differ from
	/// trackName.
	/// </summary>
	private string trackName2 = string.Empty;

	private char firstChar;

	private int char2Int;

	[NonSerialized]
	public static Vector3 checkpoint2;

	[NonSerialized]
	public static Quaternion checkpointR2;

	[NonSerialized]
	public static Array checkpoints2;

	[NonSerialized]
	public static bool classicControl;

	/// <summary>
	/// Set by the desktop arrow buttons so that the mouse release in the same click does not start
	/// a second GetRating from Update. GetRating2 clears it when it ends.
	/// </summary>
	private bool isButtonPressed;

	private bool isAllLoaded;

	private bool isAllLoadedPs3;

	/// <summary>
	/// Horizontal shift of the GUI group that brings the current panel to the centre:
	/// (settingsGroup - 1) times -550, or -650 in the ps3 layout.
	/// </summary>
	private int groupOffset;

	private int prevGroup;

	/// <summary>
	/// Latch so that one horizontal scroll gesture moves settingsGroup by a single step; it is
	/// re-armed once the delta falls back into -1..1.
	/// </summary>
	private bool scrollreleased;

	/// <summary>
	/// Latch so that resting the mouse in a side strip moves settingsGroup once; it is cleared when
	/// the mouse returns to the middle 80% of the screen.
	/// </summary>
	private bool mousehotareas;

	[NonSerialized]
	public static int navRef;

	/// <summary>
	/// Focused option row while navRef is 9, kept in 0..2.
	/// </summary>
	private int optRef;

	/// <summary>
	/// Focused row of the first player's buttons while navRef is 0, kept in 0..3.
	/// </summary>
	private int butRef;

	/// <summary>
	/// Focused row of the second player's buttons while navRef is 10, kept in 0..3.
	/// </summary>
	private int but2Ref;

	/// <summary>
	/// Re-armed when no left or right pad button is held, so one press moves focus by exactly one
	/// step instead of once per frame.
	/// </summary>
	private bool bodyLeanZero;

	/// <summary>
	/// Vertical counterpart of bodyLeanZero for the up and down pad buttons.
	/// </summary>
	private bool bodyLeanVertZero;

	/// <summary>
	/// Frames an up or down input has been held. Past 50 frames the list steps once per frame, and
	/// on release the preview is loaded for the track reached.
	/// </summary>
	private int scrollcount;

	[NonSerialized]
	public static int originalsPassed;

	[NonSerialized]
	public static int onlinesPassed;

	[NonSerialized]
	public static int exclusivesPassed;

	private bool quitFlag;

	[NonSerialized]
	public static bool netAccess;

	[NonSerialized]
	public static bool restricted;

	[NonSerialized]
	public static bool chatRestricted;

	/// <summary>
	/// While true, Update stops after the slider bookkeeping and the ps3 layout shows a preparing
	/// message.
	/// </summary>
	[NonSerialized]
	public static bool initialLoad;

	/// <summary>
	/// Lock held by GetRating2 from the request until one second after the answer; it also blocks
	/// list moves and image loads.
	/// </summary>
	public bool isDownloadingRating;

	/// <summary>
	/// Five star textures, filled by RatingToStars and drawn left to right.
	/// </summary>
	public Texture2D[] stars;

	public Texture2D emptystar;

	public Texture2D halfstar;

	public Texture2D fullstar;

	/// <summary>
	/// Resets navigation and loading state, then loads the track lists and the preview for the
	/// remembered track.
	/// </summary>
	public virtual void Start()
	{
		settingsGroup = 1;
		firstTime = true;
		scrollreleased = true;
		mousehotareas = false;
		navRef = -1;
		optRef = 0;
		butRef = 0;
		but2Ref = 0;
		// trackTimeList is static, so it is created only on the first start and keeps its entries
		// across scene loads.
		if (RuntimeServices.EqualityOperator(trackTimeList, null))
		{
			trackTimeList = new Array();
		}
		isOnReplay = false;
		isAllLoaded = false;
		isAllLoadedPs3 = false;
		// Placeholder texture, so UpdateTrackImage always has something to destroy before it
		// replaces it.
		trackImage = new Texture2D(200, 150);
		isImageLoaded = true;
		isOnlineListLoaded = false;
		isPS3ListLoaded = false;
		// Runs after the flags above are reset, because it starts UpdateTrackImage and GetRating,
		// which check them.
		LoadTrackList();
		// LoadTrackList has already set listIndex from trackName through GetIndexFromName, so the
		// slider starts on the remembered track.
		trackSliderPos = listIndex;
		previousTrackType = trackType;
		isDownloadingRating = false;
		bodyLeanZero = false;
		bodyLeanVertZero = false;
		prevGroup = settingsGroup;
		// Places the group on settingsGroup 1 at once: the offset is 0, with no animation.
		if (ps3)
		{
			groupOffset = (settingsGroup - 1) * -650;
		}
		else
		{
			groupOffset = (settingsGroup - 1) * -550;
		}
		scrollcount = 0;
		netAccess = true;
		restricted = false;
		chatRestricted = false;
		Screen.showCursor = false;
	}

	/// <summary>
	/// Waits one frame, then 18 seconds, before clearing initialLoad and letting Update handle
	/// input.
	/// </summary>
	public virtual IEnumerator LoadDelay()
	{
		yield return null;
		yield return new WaitForSeconds(18f);
		initialLoad = false;
	}

	/// <summary>
	/// Sets quitFlag and logs before the application closes.
	/// </summary>
	public virtual IEnumerator OnApplicationQuit()
	{
		quitFlag = true;
		Debug.Log("QUIT");
		yield return null;
	}

	/// <summary>
	/// Handles per-frame navigation: keeps the slider range and track type in step, then maps left
	/// and right to panel or focus moves, up and down to value changes, and A, B and Y to enter,
	/// activate and leave focus.
	/// </summary>
	public virtual void Update()
	{
		// An empty list gives -1 here, which makes the slider checks in OnGUI treat the list as
		// unusable.
		if (trackType == Track.ORIGINAL_TYPE)
		{
			trackSliderMaxPos = trackList.Length - 1;
		}
		else if (trackType == Track.ONLINE_TYPE)
		{
			trackSliderMaxPos = (onlineTrackList != null) ? (onlineTrackList.Length - 1) : 0;
		}
		else
		{
			trackSliderMaxPos = customTrackList.Length - 1;
		}
		// Switching lists makes the old index meaningless, so the selection returns to the first
		// entry and its preview is loaded.
		if (trackType != previousTrackType)
		{
			listIndex = 0;
			trackSliderPos = listIndex;
			StartCoroutine_Auto(UpdateTrackImage());
		}
		previousTrackType = trackType;
		if (initialLoad)
		{
			return;
		}
		prevTrackSliderPos = trackSliderPos;
		// A mouse release on the online list fetches the rating for whatever the release selected,
		// unless an arrow button already started the request.
		if (!isDownloadingRating && Input.GetKeyUp(KeyCode.Mouse0) && trackType == Track.ONLINE_TYPE && !isButtonPressed)
		{
			StartCoroutine_Auto(GetRating());
		}
		// On screens wider than 1800 pixels every panel is shown and active at once, so pad and
		// hot-area navigation are skipped.
		if (Screen.width > 1800 && !ps3)
		{
			return;
		}
		if (!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
		{
			bodyLeanZero = true;
		}
		// When up and down are released after a long hold, only the name has been updated while
		// scrolling, so the image and the rating are loaded now for the track reached.
		if (!InputManager.GetButton("DPD", 1) && !InputManager.GetButton("DPD", 2) && !InputManager.GetButton("DPU", 1) && !InputManager.GetButton("DPU", 2))
		{
			bodyLeanVertZero = true;
			if (scrollcount > 50)
			{
				scrollcount = 0;
				StartCoroutine_Auto(UpdateTrackImage());
				if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
				{
					StartCoroutine_Auto(GetRating());
				}
			}
			scrollcount = 0;
		}
		// Left press: with focus on a control it moves back through the navRef layout, skipping 1
		// and 2 and changing panel at the borders. With no focus it moves to the previous panel.
		if (bodyLeanZero && (Input.GetKeyDown("left") || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2)))
		{
			bodyLeanZero = false;
			if (GUINavegation.paused)
			{
				return;
			}
			if (navRef > -1)
			{
				// Example: from 3 the value drops to 2, which switches to panel 0 and lands on 0;
				// from 7 it drops to 6 and then to 5, which selects panel 1.
				navRef--;
				if (navRef < 0)
				{
					navRef = 0;
				}
				if (navRef == 1)
				{
					navRef = 0;
				}
				if (navRef == 2)
				{
					settingsGroup = 0;
				}
				if (navRef == 2)
				{
					navRef = 0;
				}
				if (navRef == 6)
				{
					navRef = 5;
				}
				if (navRef == 5)
				{
					settingsGroup = 1;
				}
				if (multiplayer && navRef == 9)
				{
					settingsGroup = 2;
				}
			}
			else
			{
				settingsGroup--;
				if (settingsGroup < 0)
				{
					settingsGroup = 0;
				}
			}
		}
		// Right press: mirrors the left case. From 0 the value goes to 1 and then 3 (panel 1), and
		// from 5 to 6, then 7 with panel 2. The value 10 is allowed only with multiplayer.
		if (bodyLeanZero && (Input.GetKeyDown("right") || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2)))
		{
			bodyLeanZero = false;
			if (GUINavegation.paused)
			{
				return;
			}
			if (navRef > -1)
			{
				navRef++;
				if (navRef > 10)
				{
					navRef = 10;
				}
				if (navRef == 1)
				{
					navRef = 3;
				}
				if (navRef == 2)
				{
					navRef = 3;
				}
				if (navRef == 3)
				{
					settingsGroup = 1;
				}
				if (navRef == 6)
				{
					settingsGroup = 2;
					navRef = 7;
				}
				if (multiplayer && navRef == 10)
				{
					settingsGroup = 3;
				}
				if (!multiplayer && navRef > 9)
				{
					navRef = 9;
				}
			}
			else
			{
				// The second pilot panel 3 exists only with multiplayer, so the upper bound
				// depends on it.
				settingsGroup++;
				if (multiplayer)
				{
					if (settingsGroup > 3)
					{
						settingsGroup = 3;
					}
				}
				else if (settingsGroup > 2)
				{
					settingsGroup = 2;
				}
			}
		}
		// First up press: decreases the focused value once; the volumes go up instead, because
		// their sliders have their top at the loud end. While held, only the list and the volumes
		// repeat, at half step.
		if (Input.GetKeyDown("up") || InputManager.GetButton("DPU", 1) || InputManager.GetButton("DPU", 2))
		{
			if (bodyLeanVertZero)
			{
				bodyLeanVertZero = false;
				if (GUINavegation.paused)
				{
					return;
				}
				if (navRef == 0)
				{
					butRef--;
					if (butRef < 0)
					{
						butRef = 0;
					}
				}
				if (navRef == 2)
				{
					bike[0]--;
					if (bike[0] < 0)
					{
						bike[0] = 0;
					}
				}
				if (navRef == 3)
				{
					// The track type may not change while a preview or a rating is still loading,
					// since the pending result would land on the wrong list.
					if (isDownloadingRating || !isOnlineTrackLoaded || !isPS3TrackLoaded)
					{
						return;
					}
					trackType--;
					if (trackType < 0)
					{
						trackType = 0;
					}
				}
				if (navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
				{
					// An index below 0 is set back to 0 with no reload, so pressing up on the
					// first track does nothing more.
					listIndex--;
					if (listIndex >= 0)
					{
						if (isOnlineTrackLoaded || isPS3TrackLoaded)
						{
							trackSliderPos = listIndex;
							prevTrackSliderPos = trackSliderPos;
							StartCoroutine_Auto(UpdateTrackImage());
						}
					}
					else
					{
						listIndex = 0;
					}
					if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
					{
						StartCoroutine_Auto(GetRating());
					}
				}
				if (navRef == 5)
				{
					selectedTerrain--;
					if (selectedTerrain < 0)
					{
						selectedTerrain = 0;
					}
				}
				if (navRef == 6)
				{
					gameMode--;
					if (gameMode < 0)
					{
						gameMode = 0;
					}
				}
				if (navRef == 7)
				{
					volumeFX += 0.05f;
					if (!(volumeFX <= 1f))
					{
						volumeFX = 1f;
					}
				}
				if (navRef == 8)
				{
					volumeBG += 0.025f;
					if (!(volumeBG <= 0.5f))
					{
						volumeBG = 0.5f;
					}
				}
				if (navRef == 9)
				{
					optRef--;
					if (optRef < 0)
					{
						optRef = 0;
					}
				}
				if (navRef == 10)
				{
					but2Ref--;
					if (but2Ref < 0)
					{
						but2Ref = 0;
					}
				}
			}
			else
			{
				scrollcount++;
				if (scrollcount > 50)
				{
					// Held scrolling moves only the index, the slider and the shown name. The
					// heavy load waits for the release in the block above.
					if (navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
					{
						listIndex--;
						if (listIndex >= 0)
						{
							trackSliderPos = listIndex;
							UpdateTrackName();
						}
						else
						{
							listIndex = 0;
						}
					}
					if (navRef == 7)
					{
						volumeFX += 0.025f;
						if (!(volumeFX <= 1f))
						{
							volumeFX = 1f;
						}
					}
					if (navRef == 8)
					{
						volumeBG += 0.0125f;
						if (!(volumeBG <= 0.5f))
						{
							volumeBG = 0.5f;
						}
					}
				}
			}
		}
		// Down press: the mirror of the up case, with each value clamped to its top index and the
		// volumes clamped at 0.
		if (Input.GetKeyDown("down") || InputManager.GetButton("DPD", 1) || InputManager.GetButton("DPD", 2))
		{
			if (bodyLeanVertZero)
			{
				bodyLeanVertZero = false;
				if (GUINavegation.paused)
				{
					return;
				}
				if (navRef == 0)
				{
					butRef++;
					if (butRef > 3)
					{
						butRef = 3;
					}
				}
				if (navRef == 2)
				{
					bike[0]++;
					if (bike[0] > selBike.Length - 1)
					{
						bike[0] = selBike.Length - 1;
					}
				}
				if (navRef == 3)
				{
					if (isDownloadingRating || !isOnlineTrackLoaded || !isPS3TrackLoaded)
					{
						return;
					}
					trackType++;
					if (trackType > trackTypes.Length - 1)
					{
						trackType = trackTypes.Length - 1;
					}
				}
				if (navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
				{
					listIndex++;
					// Steps past the last entry are clamped to the last index of the current list,
					// and the slider is moved to match.
					if ((trackType == Track.ORIGINAL_TYPE && listIndex < trackList.Length) || (trackType == Track.ONLINE_TYPE && listIndex < onlineTrackList.Length) || (trackType == Track.CUSTOM_TYPE && listIndex < customTrackList.Length))
					{
						if (isOnlineTrackLoaded || isPS3TrackLoaded)
						{
							trackSliderPos = listIndex;
							prevTrackSliderPos = trackSliderPos;
							StartCoroutine_Auto(UpdateTrackImage());
						}
					}
					else
					{
						if (trackType == Track.ORIGINAL_TYPE)
						{
							listIndex = trackList.Length - 1;
						}
						else if (trackType == Track.ONLINE_TYPE)
						{
							listIndex = onlineTrackList.Length - 1;
						}
						else
						{
							listIndex = customTrackList.Length - 1;
						}
						trackSliderPos = listIndex;
					}
					if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
					{
						StartCoroutine_Auto(GetRating());
					}
				}
				if (navRef == 5)
				{
					selectedTerrain++;
					if (selectedTerrain > terrains.Length - 1)
					{
						selectedTerrain = terrains.Length - 1;
					}
				}
				if (navRef == 6)
				{
					gameMode++;
					if (gameMode > selMode.Length - 1)
					{
						gameMode = selMode.Length - 1;
					}
				}
				if (navRef == 7)
				{
					volumeFX -= 0.05f;
					if (!(volumeFX >= 0f))
					{
						volumeFX = 0f;
					}
				}
				if (navRef == 8)
				{
					volumeBG -= 0.025f;
					if (!(volumeBG >= 0f))
					{
						volumeBG = 0f;
					}
				}
				if (navRef == 9)
				{
					optRef++;
					if (optRef > 2)
					{
						optRef = 2;
					}
				}
				if (navRef == 10)
				{
					but2Ref++;
					if (but2Ref > 3)
					{
						but2Ref = 3;
					}
				}
			}
			else
			{
				scrollcount++;
				if (scrollcount > 50)
				{
					if (navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
					{
						listIndex++;
						if ((trackType == Track.ORIGINAL_TYPE && listIndex < trackList.Length) || (trackType == Track.ONLINE_TYPE && listIndex < onlineTrackList.Length) || (trackType == Track.CUSTOM_TYPE && listIndex < customTrackList.Length))
						{
							trackSliderPos = listIndex;
							UpdateTrackName();
						}
						else
						{
							if (trackType == Track.ORIGINAL_TYPE)
							{
								listIndex = trackList.Length - 1;
							}
							else if (trackType == Track.ONLINE_TYPE)
							{
								listIndex = onlineTrackList.Length - 1;
							}
							else
							{
								listIndex = customTrackList.Length - 1;
							}
							trackSliderPos = listIndex;
						}
					}
					if (navRef == 7)
					{
						volumeFX -= 0.025f;
						if (!(volumeFX >= 0f))
						{
							volumeFX = 0f;
						}
					}
					if (navRef == 8)
					{
						volumeBG -= 0.0125f;
						if (!(volumeBG >= 0f))
						{
							volumeBG = 0f;
						}
					}
				}
			}
		}
		// A button in the ps3 layout: toggles the focused option, starts the game from the track
		// list, cycles the focused rider or bike value, or, with no focus, enters the first
		// control of the visible panel.
		if (ps3 && !GUINavegation.paused && (InputManager.GetButtonDown("A", 1) || InputManager.GetButtonDown("A", 2)))
		{
			if (navRef == 9)
			{
				if (optRef == 0)
				{
					showShadows = !showShadows;
				}
				if (optRef == 1)
				{
					showInstructions = !showInstructions;
				}
				if (optRef == 2)
				{
					classicControl = !classicControl;
				}
			}
			if (navRef == 4)
			{
				// Sends LoadScene with "Game" to the component's own game object and stops the
				// frame's handling.
				GetComponent<MonoBehaviour>().gameObject.SendMessage("LoadScene", "Game");
				return;
			}
			if (navRef == 0)
			{
				if (butRef == 0)
				{
					pilot[0]++;
					if (pilot[0] >= selPilot.Length)
					{
						pilot[0] = 0;
					}
				}
				if (butRef == 1)
				{
					riderStyle[0]++;
					if (riderStyle[0] > 3)
					{
						riderStyle[0] = 0;
					}
				}
				if (butRef == 2)
				{
					bike[0]++;
					if (bike[0] > 1)
					{
						bike[0] = 0;
					}
				}
				if (butRef == 3)
				{
					bikeStyle[0]++;
					if (bikeStyle[0] > 4)
					{
						bikeStyle[0] = 0;
					}
				}
			}
			if (navRef == 10)
			{
				if (but2Ref == 0)
				{
					pilot[1]++;
					if (pilot[1] >= selPilot.Length)
					{
						pilot[1] = 0;
					}
				}
				if (but2Ref == 1)
				{
					riderStyle[1]++;
					if (riderStyle[1] > 3)
					{
						riderStyle[1] = 0;
					}
				}
				if (but2Ref == 2)
				{
					bike[1]++;
					if (bike[1] > 1)
					{
						bike[1] = 0;
					}
				}
				if (but2Ref == 3)
				{
					bikeStyle[1]++;
					if (bikeStyle[1] > 4)
					{
						bikeStyle[1] = 0;
					}
				}
			}
			// Entry points: panel 0 focuses 0, panel 1 focuses the track list 4, panel 2 focuses
			// the options 9, and panel 3 focuses 10.
			if (navRef == -1)
			{
				if (settingsGroup == 0)
				{
					navRef = 0;
				}
				if (settingsGroup == 1)
				{
					navRef = 4;
				}
				if (settingsGroup == 2)
				{
					navRef = 9;
				}
				if (multiplayer && settingsGroup == 3)
				{
					navRef = 10;
				}
			}
		}
		// B or Y gives focus back to panel choice.
		if (ps3 && navRef > -1 && (InputManager.GetButton("B", 1) || InputManager.GetButton("B", 2)))
		{
			navRef = -1;
		}
		if (ps3 && navRef > -1 && (InputManager.GetButton("Y", 1) || InputManager.GetButton("Y", 2)))
		{
			navRef = -1;
		}
		// Desktop layout: the mouse in the left or right 10% of the screen moves one panel.
		// mousehotareas blocks repeats until the mouse is back in the middle.
		if (!ps3)
		{
			if (new Rect(0f, 0f, (float)Screen.width * 0.1f, Screen.height).Contains(Input.mousePosition) && !mousehotareas && navRef == -1)
			{
				settingsGroup--;
				if (settingsGroup < 0)
				{
					settingsGroup = 0;
				}
				mousehotareas = true;
			}
			if (new Rect((float)Screen.width * 0.9f, 0f, (float)Screen.width * 0.1f, Screen.height).Contains(Input.mousePosition) && !mousehotareas && navRef == -1)
			{
				settingsGroup++;
				if (settingsGroup > 2)
				{
					settingsGroup = 2;
				}
				mousehotareas = true;
			}
			if (new Rect((float)Screen.width * 0.1f, 0f, (float)Screen.width * 0.8f, Screen.height).Contains(Input.mousePosition) && mousehotareas && navRef == -1)
			{
				mousehotareas = false;
			}
		}
		// Any change of panel this frame, from any source above, starts the slide toward the new
		// offset.
		if (prevGroup != settingsGroup)
		{
			StartCoroutine_Auto(AnimateGroup());
		}
		prevGroup = settingsGroup;
	}

	/// <summary>
	/// Slides groupOffset toward its target for 1.5 seconds. Each frame it smooth-steps from the
	/// current offset with t = 0.5 × elapsed, so the step grows over time; the int cast drops the
	/// fraction.
	/// </summary>
	public virtual IEnumerator AnimateGroup()
	{
		float tTime = Time.time;
		while (Time.time < tTime + 1.5f)
		{
			if (ps3)
			{
				groupOffset = (int)Mathf.SmoothStep(groupOffset, (settingsGroup - 1) * -650, 0.5f * (Time.time - tTime));
			}
			else
			{
				groupOffset = (int)Mathf.SmoothStep(groupOffset, (settingsGroup - 1) * -550, 0.5f * (Time.time - tTime));
			}
			yield return null;
		}
	}

	public virtual void OnGUI()
	{
		// Horizontal scroll in the desktop layout: a delta below -4 or above 4 moves one panel.
		// Another move needs the delta back within -1..1 first.
		if (Screen.width <= 1800 && navRef == -1)
		{
			Event current = Event.current;
			if (current.type == EventType.ScrollWheel)
			{
				if (!(current.delta.x >= -4f) && scrollreleased)
				{
					settingsGroup--;
					if (settingsGroup < 0)
					{
						settingsGroup = 0;
					}
					scrollreleased = false;
				}
				if (!(current.delta.x <= 4f) && scrollreleased)
				{
					settingsGroup++;
					if (settingsGroup > 2)
					{
						settingsGroup = 2;
					}
					scrollreleased = false;
				}
				if (!(current.delta.x >= 1f))
				{
					if (!(current.delta.x <= -1f))
					{
						scrollreleased = true;
					}
				}
			}
		}
		// The ps3 layout is drawn in virtual units under a scaling matrix, and every control
		// except the focused one is disabled.
		if (ps3)
		{
			if (showSetBar && !GUINavegation.paused)
			{
				if (navRef > -1)
				{
					GUI.enabled = false;
				}
				GUI.skin = skinleftPS3;
				// Each tab is a one-item SelectionGrid given settingsGroup minus its own offset.
				// It shows as selected only when that difference is 0, and a click returns 0, so
				// the sum becomes that tab's offset. For example, a click on Track sets 1 + 0.
				settingsGroup = GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f - 270f, (float)Screen.height * 0.5f - 250f, 180f, 96f), settingsGroup, new string[1] { "Pilot & Bike" }, 1);
				GUI.skin = skincenterPS3;
				settingsGroup = 1 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f - 90f, (float)Screen.height * 0.5f - 250f, 180f, 96f), settingsGroup - 1, new string[1] { "Track" }, 1);
				if (multiplayer)
				{
					settingsGroup = 2 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f + 90f, (float)Screen.height * 0.5f - 250f, 168f, 96f), settingsGroup - 2, new string[1] { "Options" }, 1);
					GUI.skin = skinrightPS3;
					settingsGroup = 3 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f + 258f, (float)Screen.height * 0.5f - 250f, 200f, 96f), settingsGroup - 3, new string[1] { "Pilot & Bike 2" }, 1);
				}
				else
				{
					GUI.skin = skinrightPS3;
					settingsGroup = 2 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f + 90f, (float)Screen.height * 0.5f - 250f, 180f, 96f), settingsGroup - 2, new string[1] { "Options" }, 1);
				}
				GUI.enabled = true;
			}
			// Uniform scale of Screen.width / widthLimit, so the 1280-unit layout fills the screen
			// width.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3((1f * (float)Screen.width / (float)widthLimit), 1f * (float)Screen.width / (float)widthLimit, 1f));
			maxwidth = widthLimit;
			// Integer division before conversion: 1280 × 1080 / 1920 gives 720 units of height.
			maxheight = widthLimit * Screen.height / Screen.width;
			int groupCenter = 1000;
			// The group is 2800 units wide and shifted by groupOffset, so panel 1 sits at the
			// centre when the offset is 0 and the others slide in from the sides.
			GUI.BeginGroup(new Rect((float)groupOffset - (float)groupCenter + maxwidth * 0.5f, 80f, groupCenter * 2 + 800, maxheight));
			GUI.skin = null;
			GUI.DrawTexture(new Rect(groupCenter - 810, maxheight * 0.5f - 180f, 360f, 360f), rendTexture, ScaleMode.StretchToFill, alphaBlend: false, 0f);
			// A plain box covers the rider preview unless the pilot or bike controls have focus.
			if (navRef < 0 || navRef > 2)
			{
				GUI.Box(new Rect(groupCenter - 810, maxheight * 0.5f - 180f, 360f, 360f), string.Empty);
			}
			if (navRef == 0)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			GUI.skin = skinrestPS3;
			// Same offset trick as the tabs: four one-item grids together act as a single four-row
			// selector on butRef.
			butRef = GUI.SelectionGrid(new Rect(groupCenter - 920, maxheight * 0.5f - 130f, 100f, 50f), butRef, new string[1] { "pilot" }, 1);
			butRef = 1 + GUI.SelectionGrid(new Rect(groupCenter - 920, maxheight * 0.5f - 70f, 100f, 50f), butRef - 1, new string[1] { "Outfit" }, 1);
			butRef = 2 + GUI.SelectionGrid(new Rect(groupCenter - 920, maxheight * 0.5f - 10f, 100f, 50f), butRef - 2, new string[1] { "Bike" }, 1);
			butRef = 3 + GUI.SelectionGrid(new Rect(groupCenter - 920, maxheight * 0.5f + 50f, 100f, 50f), butRef - 3, new string[1] { "Color" }, 1);
			if (multiplayer)
			{
				GUI.skin = null;
				GUI.DrawTexture(new Rect(groupCenter + 1100, maxheight * 0.5f - 220f, 400f, 400f), rendTexture2, ScaleMode.StretchToFill, alphaBlend: false, 0f);
				if (navRef < 10)
				{
					GUI.Box(new Rect(groupCenter + 1100, maxheight * 0.5f - 220f, 400f, 400f), string.Empty);
				}
				if (navRef == 10)
				{
					GUI.enabled = true;
				}
				else
				{
					GUI.enabled = false;
				}
				GUI.skin = skinrestPS3;
				but2Ref = GUI.SelectionGrid(new Rect(groupCenter + 1500, maxheight * 0.5f - 130f, 100f, 50f), but2Ref, new string[1] { "pilot" }, 1);
				but2Ref = 1 + GUI.SelectionGrid(new Rect(groupCenter + 1500, maxheight * 0.5f - 70f, 100f, 50f), but2Ref - 1, new string[1] { "Outfit" }, 1);
				but2Ref = 2 + GUI.SelectionGrid(new Rect(groupCenter + 1500, maxheight * 0.5f - 10f, 100f, 50f), but2Ref - 2, new string[1] { "Bike" }, 1);
				but2Ref = 3 + GUI.SelectionGrid(new Rect(groupCenter + 1500, maxheight * 0.5f + 50f, 100f, 50f), but2Ref - 3, new string[1] { "Color" }, 1);
			}
			if (navRef == 3)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			int trackOffset = 180;
			GUI.skin = skintopPS3;
			// Track type tabs, same offset pattern; the Online tab is disabled until the online
			// list has loaded.
			trackType = GUI.SelectionGrid(new Rect(groupCenter - 450 + trackOffset, maxheight * 0.5f - 100f, 100f, 50f), trackType, new string[1] { trackTypes[0] }, 1);
			GUI.skin = skinmiddlePS3;
			if (!isOnlineListLoaded && GUI.enabled)
			{
				GUI.enabled = false;
			}
			trackType = 1 + GUI.SelectionGrid(new Rect(groupCenter - 450 + trackOffset, maxheight * 0.5f - 50f, 100f, 50f), trackType - 1, new string[1] { trackTypes[1] }, 1);
			if (navRef == 3)
			{
				GUI.enabled = true;
			}
			GUI.skin = skinbottomPS3;
			// The Custom tab is disabled when no custom tracks exist, so trackType cannot point at
			// an empty list from the GUI.
			if (customTrackList.Length <= 0 && GUI.enabled)
			{
				GUI.enabled = false;
			}
			trackType = 2 + GUI.SelectionGrid(new Rect(groupCenter - 450 + trackOffset, maxheight * 0.5f - 0f, 100f, 50f), trackType - 2, new string[1] { trackTypes[2] }, 1);
			if (navRef == 4)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			GUI.skin = skinrestPS3;
			GUI.Label(new Rect(groupCenter - 310 + trackOffset, maxheight * 0.5f - 160f, 170f, 40f), trackName2);
			GUI.Label(new Rect(groupCenter - 140 + trackOffset, maxheight * 0.5f - 160f, 130f, 40f), trackAuthor);
			if (rating > 0f && trackType == Track.ONLINE_TYPE)
			{
				GUI.skin = emptySkin;
				GUI.Label(new Rect(groupCenter - 218 + trackOffset, maxheight * 0.5f - 120f, 16f, 16f), stars[0]);
				GUI.Label(new Rect(groupCenter - 202 + trackOffset, maxheight * 0.5f - 120f, 16f, 16f), stars[1]);
				GUI.Label(new Rect(groupCenter - 186 + trackOffset, maxheight * 0.5f - 120f, 16f, 16f), stars[2]);
				GUI.Label(new Rect(groupCenter - 170 + trackOffset, maxheight * 0.5f - 120f, 16f, 16f), stars[3]);
				GUI.Label(new Rect(groupCenter - 154 + trackOffset, maxheight * 0.5f - 120f, 16f, 16f), stars[4]);
			}
			GUI.skin = null;
			GUI.DrawTexture(new Rect((float)(groupCenter - 302 + trackOffset), maxheight * 0.5f - 92f, 245f, 184f), trackImage, ScaleMode.StretchToFill, alphaBlend: false, 0f);
			GUI.skin = skinrestPS3;
			GUI.Label(new Rect((float)(groupCenter - 270 + trackOffset), maxheight * 0.5f - 100f, 220f, 200f), frameImage, string.Empty);
			GUI.skin = skinTracksPS3;
			// Keeps the slider inside the range after a list shrinks or changes.
			if (!(trackSliderPos <= trackSliderMaxPos))
			{
				trackSliderPos = trackSliderMaxPos;
			}
			// With at most one entry, the slider is drawn with no thumb style, so nothing can be
			// dragged.
			if (!(trackSliderMaxPos <= 0f))
			{
				trackSliderPos = GUI.VerticalSlider(new Rect((float)(groupCenter - 310 + trackOffset), maxheight * 0.5f - 100f, 50f, 200f), trackSliderPos, 0f, trackSliderMaxPos);
			}
			else
			{
				trackSliderPos = GUI.VerticalSlider(new Rect((float)(groupCenter - 310 + trackOffset), maxheight * 0.5f - 100f, 50f, 200f), trackSliderPos, 0f, trackSliderMaxPos, "VerticalSlider", GUIStyle.none);
			}
			// Only the first true status is shown, in this order of priority.
			if (initialLoad)
			{
				GUI.Label(new Rect((float)(groupCenter - 260 + trackOffset), maxheight * 0.5f + 110f, 200f, 40f), "Preparing Tracks...");
			}
			else if (GUINavegation.saving)
			{
				GUI.Label(new Rect((float)(groupCenter - 295 + trackOffset), maxheight * 0.5f + 110f, 240f, 80f), "Saving your preferences...\nDo not turn off the system");
			}
			else if (GUINavegation.loading)
			{
				GUI.Label(new Rect((float)(groupCenter - 220 + trackOffset), maxheight * 0.5f + 110f, 200f, 40f), "Loading...");
			}
			else if (restricted)
			{
				GUI.Label(new Rect((float)(groupCenter - 330 + trackOffset), maxheight * 0.5f + 110f, 350f, 80f), "Online features have been disabled\ndue to parental control restrictions");
			}
			else if (chatRestricted)
			{
				GUI.Label(new Rect((float)(groupCenter - 320 + trackOffset), maxheight * 0.5f + 110f, 350f, 80f), "Some online features have been\ndisabled due to chat restrictions");
			}
			else if (!netAccess)
			{
				GUI.Label(new Rect((float)(groupCenter - 330 + trackOffset), maxheight * 0.5f + 110f, 350f, 80f), "Signed-out from PlayStation®Network\nOnline features have been disabled");
			}
			if (navRef == 5)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			GUI.skin = skintopPS3;
			selectedTerrain = GUI.SelectionGrid(new Rect(groupCenter - 10 + trackOffset, maxheight * 0.5f - 100f, 100f, 50f), selectedTerrain, new string[1] { terrains[0] }, 1);
			GUI.skin = skinmiddlePS3;
			selectedTerrain = 1 + GUI.SelectionGrid(new Rect(groupCenter - 10 + trackOffset, maxheight * 0.5f - 50f, 100f, 100f), selectedTerrain - 1, new string[2] { terrains[1], terrains[2] }, 1);
			GUI.skin = skinbottomPS3;
			selectedTerrain = 3 + GUI.SelectionGrid(new Rect(groupCenter - 10 + trackOffset, maxheight * 0.5f + 50f, 100f, 50f), selectedTerrain - 3, new string[1] { terrains[3] }, 1);
			// The ps3 layout forces single player every frame and offers no game mode control.
			gameMode = 0;
			multiplayer = false;
			GUI.skin = skinrestPS3;
			if (navRef == 7)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			GUI.Label(new Rect(groupCenter + 480, maxheight * 0.5f - 135f, 200f, 30f), "Sounds");
			// Min and max are given reversed, so the slider's top is the loud end. This matches
			// the pad, where up raises the volume.
			volumeFX = GUI.VerticalSlider(new Rect(groupCenter + 480, maxheight * 0.5f - 100f, 50f, 150f), volumeFX, 1f, 0f);
			if (navRef == 8)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			GUI.Label(new Rect(groupCenter + 580, maxheight * 0.5f - 135f, 200f, 30f), "Music");
			volumeBG = GUI.VerticalSlider(new Rect(groupCenter + 580, maxheight * 0.5f - 100f, 50f, 150f), volumeBG, 0.5f, 0f);
			if (navRef == 9 && optRef == 0)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			// The toggle shows the inverse of showShadows, so ticking this option turns shadows
			// off.
			showShadows = !GUI.Toggle(new Rect(groupCenter + 680, maxheight * 0.5f - 100f, 200f, 40f), !showShadows, "Faster Render");
			if (navRef == 9 && optRef == 1)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			showInstructions = GUI.Toggle(new Rect(groupCenter + 680, maxheight * 0.5f - 50f, 200f, 40f), showInstructions, "Show Instructions");
			if (navRef == 9 && optRef == 2)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			classicControl = GUI.Toggle(new Rect(groupCenter + 680, maxheight * 0.5f - 0f, 200f, 40f), classicControl, "Classic Controller");
			GUI.enabled = true;
			GUI.EndGroup();
		}
		else
		{
			// Desktop layout in screen pixels: the 2000-pixel-wide group is shifted by
			// groupOffset, and only the current panel's controls are enabled unless the screen is
			// wider than 1800.
			int groupCenter = 1000;
			GUI.BeginGroup(new Rect((float)groupOffset - (float)groupCenter + (float)Screen.width * 0.5f, 80f, groupCenter * 2, Screen.height));
			GUI.skin = null;
			GUI.DrawTexture(new Rect(groupCenter - 750, (float)Screen.height * 0.5f - 250f, 400f, 400f), rendTexture, ScaleMode.StretchToFill, alphaBlend: false, 0f);
			// Covers the rider preview while another panel is current. On wide screens it stays
			// visible.
			if (settingsGroup != 0 && Screen.width <= 1800)
			{
				GUI.Box(new Rect(groupCenter - 750, (float)Screen.height * 0.5f - 250f, 400f, 400f), string.Empty);
			}
			if (settingsGroup == 0 || Screen.width > 1800)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			if (!showSetBar)
			{
				GUI.skin = skintitle;
				GUI.Label(new Rect(groupCenter - 650, (float)Screen.height * 0.5f - 220f, 200f, 30f), "Pilot & Bike");
			}
			GUI.skin = skinrest;
			if (GUI.Button(new Rect(groupCenter - 840, (float)Screen.height * 0.5f - 120f, 80f, 30f), "Pilot"))
			{
				pilot[0]++;
				if (pilot[0] >= selPilot.Length)
				{
					pilot[0] = 0;
				}
			}
			if (GUI.Button(new Rect(groupCenter - 840, (float)Screen.height * 0.5f - 70f, 80f, 30f), "Outfit"))
			{
				riderStyle[0]++;
				if (riderStyle[0] > 3)
				{
					riderStyle[0] = 0;
				}
			}
			if (GUI.Button(new Rect(groupCenter - 840, (float)Screen.height * 0.5f - 20f, 80f, 30f), "Bike"))
			{
				bike[0]++;
				if (bike[0] > 1)
				{
					bike[0] = 0;
				}
			}
			if (GUI.Button(new Rect(groupCenter - 840, (float)Screen.height * 0.5f + 30f, 80f, 30f), "Color"))
			{
				bikeStyle[0]++;
				if (bikeStyle[0] > 4)
				{
					bikeStyle[0] = 0;
				}
			}
			if (settingsGroup == 1 || Screen.width > 1800)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			int trackOffset = 60;
			if (!showSetBar)
			{
				GUI.skin = skintitle;
				GUI.Label(new Rect(groupCenter - 100, (float)Screen.height * 0.5f - 220f, 200f, 30f), "Track");
			}
			GUI.skin = skinleft;
			trackType = GUI.SelectionGrid(new Rect(groupCenter - 300 + trackOffset, (float)Screen.height * 0.5f - 180f, 80f, 30f), trackType, new string[1] { trackTypes[0] }, 1);
			GUI.skin = skincenter;
			// The Online tab is disabled until the online list has loaded; enabling is then
			// restored for the panel's remaining controls.
			if (!isOnlineListLoaded)
			{
				GUI.enabled = false;
			}
			trackType = 1 + GUI.SelectionGrid(new Rect(groupCenter - 220 + trackOffset, (float)Screen.height * 0.5f - 180f, 80f, 30f), trackType - 1, new string[1] { trackTypes[1] }, 1);
			if (settingsGroup == 1 || Screen.width > 1800)
			{
				GUI.enabled = true;
			}
			GUI.skin = skinright;
			// The Custom tab is disabled when there are no custom tracks.
			if (customTrackList.Length <= 0)
			{
				GUI.enabled = false;
			}
			trackType = 2 + GUI.SelectionGrid(new Rect(groupCenter - 140 + trackOffset, (float)Screen.height * 0.5f - 180f, 80f, 30f), trackType - 2, new string[1] { trackTypes[2] }, 1);
			if (settingsGroup == 1 || Screen.width > 1800)
			{
				GUI.enabled = true;
			}
			GUI.skin = null;
			// Clicking the preview starts the game scene, but only while a real preview is loaded,
			// not the loading, missing or restricted image.
			if (GUI.Button(new Rect((float)(groupCenter - 280 + trackOffset), (float)Screen.height * 0.5f - 85f, 200f, 150f), trackImage) && isImageLoaded)
			{
				Application.LoadLevel("Game");
			}
			if (rating > 0f && trackType == Track.ONLINE_TYPE)
			{
				GUI.skin = emptySkin;
				GUI.Label(new Rect(groupCenter - 218 + trackOffset, (float)Screen.height * 0.5f - 102f, 16f, 16f), stars[0]);
				GUI.Label(new Rect(groupCenter - 202 + trackOffset, (float)Screen.height * 0.5f - 102f, 16f, 16f), stars[1]);
				GUI.Label(new Rect(groupCenter - 186 + trackOffset, (float)Screen.height * 0.5f - 102f, 16f, 16f), stars[2]);
				GUI.Label(new Rect(groupCenter - 170 + trackOffset, (float)Screen.height * 0.5f - 102f, 16f, 16f), stars[3]);
				GUI.Label(new Rect(groupCenter - 154 + trackOffset, (float)Screen.height * 0.5f - 102f, 16f, 16f), stars[4]);
			}
			GUI.skin = skinImage;
			// Empty button drawn over the preview with the image skin, acting as its frame.
			GUI.Button(new Rect(groupCenter - 280 + trackOffset, (float)Screen.height * 0.5f - 85f, 200f, 150f), string.Empty);
			GUI.skin = skinArrowLeft;
			// The left arrow steps the list back once a preview is ready and no load is pending,
			// and loads the new image and, for online tracks, the rating.
			if (GUI.Button(new Rect(groupCenter - 310 + trackOffset, (float)Screen.height * 0.5f - 85f, 20f, 150f), string.Empty) && isImageLoaded && isOnlineTrackLoaded && isPS3TrackLoaded)
			{
				listIndex--;
				isButtonPressed = true;
				if (listIndex >= 0)
				{
					if (isOnlineTrackLoaded || isPS3TrackLoaded)
					{
						trackSliderPos = listIndex;
						prevTrackSliderPos = trackSliderPos;
						StartCoroutine_Auto(UpdateTrackImage());
						if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
						{
							StartCoroutine_Auto(GetRating());
						}
					}
				}
				else
				{
					listIndex = 0;
				}
			}
			GUI.skin = skinArrowRight;
			// The right arrow: same as the left arrow, but it clamps at the last index of the
			// current list.
			if (GUI.Button(new Rect(groupCenter - 70 + trackOffset, (float)Screen.height * 0.5f - 85f, 20f, 150f), string.Empty) && isImageLoaded && isOnlineTrackLoaded && isPS3TrackLoaded)
			{
				listIndex++;
				isButtonPressed = true;
				if ((trackType == Track.ORIGINAL_TYPE && listIndex < trackList.Length) || (trackType == Track.ONLINE_TYPE && listIndex < onlineTrackList.Length) || (trackType == Track.CUSTOM_TYPE && listIndex < customTrackList.Length))
				{
					if (isOnlineTrackLoaded || isPS3TrackLoaded)
					{
						trackSliderPos = listIndex;
						prevTrackSliderPos = trackSliderPos;
						StartCoroutine_Auto(UpdateTrackImage());
						if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
						{
							StartCoroutine_Auto(GetRating());
						}
					}
				}
				else
				{
					if (trackType == Track.ORIGINAL_TYPE)
					{
						listIndex = trackList.Length - 1;
					}
					else if (trackType == Track.ONLINE_TYPE)
					{
						listIndex = onlineTrackList.Length - 1;
					}
					else
					{
						listIndex = customTrackList.Length - 1;
					}
					trackSliderPos = listIndex;
					prevTrackSliderPos = trackSliderPos;
				}
			}
			GUI.skin = skinrest;
			GUI.Label(new Rect(groupCenter - 300 + trackOffset, (float)Screen.height * 0.5f - 135f, 160f, 20f), trackName2);
			GUI.Label(new Rect(groupCenter - 140 + trackOffset, (float)Screen.height * 0.5f - 135f, 100f, 20f), trackAuthor);
			if (!(trackSliderPos <= trackSliderMaxPos))
			{
				trackSliderPos = trackSliderMaxPos;
			}
			trackSliderPos = GUI.HorizontalSlider(new Rect(groupCenter - 280 + trackOffset, (float)Screen.height * 0.5f + 75f, 200f, 20f), trackSliderPos, 0f, trackSliderMaxPos);
			// A dragged slider selects the track at its position, as the scroll code does.
			if (trackSliderPos != prevTrackSliderPos && trackSliderMaxPos >= 0f && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
			{
				// Rounds to the nearest entry, so a drag to 3.6 selects index 4 and snaps the
				// thumb there.
				listIndex = Mathf.RoundToInt(trackSliderPos);
				trackSliderPos = listIndex;
				prevTrackSliderPos = trackSliderPos;
				UpdateTrackName();
				StartCoroutine_Auto(UpdateTrackImage());
			}
			GUI.Label(new Rect(groupCenter + 50 + trackOffset, (float)Screen.height * 0.5f - 100f, 150f, 20f), "Landscape");
			GUI.skin = skintop;
			selectedTerrain = GUI.SelectionGrid(new Rect(groupCenter + 50 + trackOffset, (float)Screen.height * 0.5f - 70f, 100f, 30f), selectedTerrain, new string[1] { terrains[0] }, 1);
			GUI.skin = skinmiddle;
			selectedTerrain = 1 + GUI.SelectionGrid(new Rect(groupCenter + 50 + trackOffset, (float)Screen.height * 0.5f - 40f, 100f, 60f), selectedTerrain - 1, new string[2] { terrains[1], terrains[2] }, 1);
			GUI.skin = skinbottom;
			selectedTerrain = 3 + GUI.SelectionGrid(new Rect(groupCenter + 50 + trackOffset, (float)Screen.height * 0.5f + 20f, 100f, 30f), selectedTerrain - 3, new string[1] { terrains[3] }, 1);
			GUI.enabled = true;
			if (settingsGroup == 2 || Screen.width > 1800)
			{
				GUI.enabled = true;
			}
			else
			{
				GUI.enabled = false;
			}
			if (!showSetBar)
			{
				GUI.skin = skintitle;
				GUI.Label(new Rect(groupCenter + 450, (float)Screen.height * 0.5f - 220f, 200f, 30f), "Options");
			}
			GUI.skin = skinrest;
			showInstructions = GUI.Toggle(new Rect(groupCenter + 350, (float)Screen.height * 0.5f - 120f, 170f, 30f), showInstructions, "Show Instructions");
			showNavBar = GUI.Toggle(new Rect(groupCenter + 350, (float)Screen.height * 0.5f - 80f, 170f, 30f), showNavBar, "Show Navigation Bar");
			showSetBar = GUI.Toggle(new Rect(groupCenter + 350, (float)Screen.height * 0.5f - 40f, 170f, 30f), showSetBar, "Show Settings Bar");
			fastRender = GUI.Toggle(new Rect(groupCenter + 350, (float)Screen.height * 0.5f - 0f, 170f, 30f), fastRender, "Fast Render");
			// Faster Render implies Fast Render: clearing Fast clears Faster, and setting Faster
			// sets Fast.
			if (!fastRender)
			{
				fasterRender = false;
			}
			fasterRender = GUI.Toggle(new Rect(groupCenter + 350, (float)Screen.height * 0.5f + 40f, 170f, 30f), fasterRender, "Faster Render");
			if (fasterRender)
			{
				fastRender = true;
			}
			GUI.skin = skinrest;
			GUI.Label(new Rect(groupCenter + 600, (float)Screen.height * 0.5f - 80f, 150f, 20f), "Sounds Volume");
			volumeFX = GUI.HorizontalSlider(new Rect(groupCenter + 600, (float)Screen.height * 0.5f - 55f, 140f, 20f), volumeFX, 0f, 1f);
			GUI.Label(new Rect(groupCenter + 600, (float)Screen.height * 0.5f - 30f, 150f, 20f), "Music Volume");
			volumeBG = GUI.HorizontalSlider(new Rect(groupCenter + 600, (float)Screen.height * 0.5f - 5f, 140f, 20f), volumeBG, 0f, 0.5f);
			GUI.enabled = true;
			GUI.EndGroup();
			// The desktop tab bar has no panel 3, since that panel exists only in the ps3 layout.
			if (showSetBar && Screen.width <= 1800)
			{
				GUI.skin = skinleft;
				settingsGroup = GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f - 120f, 60f, 80f, 30f), settingsGroup, new string[1] { "Pilot & Bike" }, 1);
				GUI.skin = skincenter;
				settingsGroup = 1 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f - 40f, 60f, 80f, 30f), settingsGroup - 1, new string[1] { "Track" }, 1);
				GUI.skin = skinright;
				settingsGroup = 2 + GUI.SelectionGrid(new Rect((float)Screen.width * 0.5f + 40f, 60f, 80f, 30f), settingsGroup - 2, new string[1] { "Options" }, 1);
			}
		}
	}

	/// <summary>
	/// Takes the author-bearing online list from TrackRepository, marks the Online tab usable when
	/// onlineTrackList is non-empty, then looks up trackName and starts loading its preview and
	/// rating. onlineTrackList must already be set, since its Length is read.
	/// </summary>
	public virtual void LoadTrackList()
	{
		longOnlineTrackList = TrackRepository.Instance.LongTrackList;
		if (onlineTrackList.Length > 0)
		{
			isOnlineListLoaded = true;
		}
		isAllLoaded = true;
		GetIndexFromName();
		StartCoroutine_Auto(UpdateTrackImage());
		if (!isDownloadingRating && trackType == Track.ONLINE_TYPE)
		{
			StartCoroutine_Auto(GetRating());
		}
	}

	/// <summary>
	/// Throws away any cached copy of the current online track and downloads it again. A mouse
	/// click or a download error stops the wait. On error it falls back to the offline copy, and
	/// after that to the first built-in track.
	/// </summary>
	public virtual IEnumerator RedownloadTrack()
	{
		UnityEngine.Object.Destroy(trackImage);
		trackImage = (Texture2D)UnityEngine.Object.Instantiate(loadingImage);
		isOnlineTrackLoaded = false;
		// The download and the saved file use the underscored name, taken before FixTrackName
		// rewrites only the shown name.
		string tName = trackName.Replace(" ", "_");
		FixTrackName();
		StartCoroutine_Auto(TrackDownloader.GetInstance().DownloadTrack(tName));
		while (!TrackDownloader.GetInstance().isTrackLoaded)
		{
			if (TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0))
			{
				TrackDownloader.GetInstance().errorLoading = true;
				break;
			}
			yield return null;
		}
		// Another load that finished meanwhile has already set the image, so this one stops.
		if (isOnlineTrackLoaded)
		{
			yield break;
		}
		if (!TrackDownloader.GetInstance().errorLoading)
		{
			track = new Track(tName, TrackDownloader.GetInstance().trackData);
			if (track.LoadOnlineTrack())
			{
				trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
				trackImage.LoadImage(track.imageData);
				isImageLoaded = true;
				isOnlineTrackLoaded = true;
				track.trackName = tName;
				track.SaveOnlineTrack();
				// A fresh download replaces the old track, so any completion recorded for that
				// name is removed.
				ResetCompletedTrack();
			}
			yield break;
		}
		if (RuntimeServices.EqualityOperator(track, null))
		{
			track = new Track(tName, trackType);
		}
		else
		{
			track.trackName = tName;
			track.trackType = trackType;
		}
		if (track.LoadOfflineTrack())
		{
			trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
			trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
			trackImage.LoadImage(track.imageData);
			isImageLoaded = true;
			isOnlineTrackLoaded = true;
			yield break;
		}
		// Last fallback: the first built-in track becomes the selection.
		listIndex = 0;
		trackType = Track.ORIGINAL_TYPE;
		trackName = trackList[listIndex];
		tName = trackName.Replace(" ", "_");
		if (RuntimeServices.EqualityOperator(track, null))
		{
			track = new Track(tName, Track.ORIGINAL_TYPE);
		}
		else
		{
			track.trackName = tName;
			track.trackType = Track.ORIGINAL_TYPE;
		}
		if (track.LoadTrack())
		{
			trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
			trackImage.LoadImage(track.imageData);
			trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
			isImageLoaded = true;
			isOnlineTrackLoaded = true;
		}
	}

	/// <summary>
	/// Loads the preview for the current selection and updates the shown name, author and terrain
	/// from the track. It runs only when no load or rating request is pending, and clears the busy
	/// flags during its own load.
	/// </summary>
	public virtual IEnumerator UpdateTrackImage()
	{
		if (!isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded)
		{
			// Hides the old track's stars until a new rating arrives.
			rating = -1f;
			string tName = string.Empty;
			if (trackType == Track.ONLINE_TYPE)
			{
				isOnlineTrackLoaded = false;
				if (!RuntimeServices.EqualityOperator(longOnlineTrackList, null) && longOnlineTrackList.Length > listIndex)
				{
					// Each long-list entry is "name|author", so "Ridge|Someone" shows "by:
					// Someone". An entry without '|' shows N/A.
					string[] entry = longOnlineTrackList[listIndex].Split('|');
					if (entry.Length > 1)
					{
						trackAuthor = RuntimeServices.op_Addition("by: ", entry[1].Trim());
					}
					else
					{
						trackAuthor = "by: N/A";
					}
				}
				if (!RuntimeServices.EqualityOperator(onlineTrackList, null) && onlineTrackList.Length > listIndex)
				{
					trackName = onlineTrackList[listIndex];
				}
				tName = trackName.Replace(" ", "_");
				FixTrackName();
				if (RuntimeServices.EqualityOperator(track, null))
				{
					track = new Track(tName, trackType);
				}
				else
				{
					track.trackName = tName;
					track.trackType = trackType;
				}
				// Restricted accounts get the restricted image for every online track except those
				// with one fixed author string.
				if ((restricted || chatRestricted) && trackAuthor != "by: quabeTix")
				{
					UnityEngine.Object.Destroy(trackImage);
					trackImage = (Texture2D)UnityEngine.Object.Instantiate(restrictedImage);
					isImageLoaded = false;
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
				}
				else if (track.LoadOfflineTrack())
				{
					UnityEngine.Object.Destroy(trackImage);
					trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
					trackImage.LoadImage(track.imageData);
					if (IsTrackCompleted())
					{
						// Stamps the 20×20 completion mark into the bottom-right corner of the
						// 200×150 preview: 179 + 20 = 199 and 129 + 20 = 149. checkedImage must
						// supply 400 pixels.
						trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
						trackImage.Apply();
					}
					trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
					isImageLoaded = true;
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
					selectedTerrain = track.terrainIndex;
					StartCoroutine_Auto(GetRating2());
				}
				else
				{
					// A timeout, a download error or data that LoadOnlineTrack rejects ends the loop
					// with errorLoading set.
					bool isLoadingFail = true;
					while (isLoadingFail)
					{
						UnityEngine.Object.Destroy(trackImage);
						// In the ps3 layout, no network access or a restriction ends the load with
						// the restricted image instead of trying a download.
						if (ps3)
						{
							if (!netAccess)
							{
								trackImage = (Texture2D)UnityEngine.Object.Instantiate(restrictedImage);
								isImageLoaded = false;
								isOnlineTrackLoaded = true;
								isPS3TrackLoaded = true;
								isLoadingFail = false;
								yield break;
							}
							if (restricted || chatRestricted)
							{
								trackImage = (Texture2D)UnityEngine.Object.Instantiate(restrictedImage);
								isImageLoaded = false;
								isOnlineTrackLoaded = true;
								isPS3TrackLoaded = true;
								isLoadingFail = false;
								yield break;
							}
						}
						trackImage = (Texture2D)UnityEngine.Object.Instantiate(loadingImage);
						float tTime = Time.time;
						// Waits up to 4 seconds for the download. A timeout is treated as a
						// download error.
						StartCoroutine_Auto(TrackDownloader.GetInstance().DownloadTrack(tName));
						while (!TrackDownloader.GetInstance().isTrackLoaded)
						{
							if (TrackDownloader.GetInstance().errorLoading || !(Time.time <= tTime + 4f))
							{
								TrackDownloader.GetInstance().errorLoading = true;
								Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%% Error Loading ");
								break;
							}
							yield return null;
						}
						if (!TrackDownloader.GetInstance().errorLoading)
						{
							track = new Track(tName, TrackDownloader.GetInstance().trackData);
							// A track that downloads and parses is saved locally, so the next
							// visit takes the cached path above.
							if (track.LoadOnlineTrack())
							{
								UnityEngine.Object.Destroy(trackImage);
								trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
								trackImage.LoadImage(track.imageData);
								if (IsTrackCompleted())
								{
									trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
									trackImage.Apply();
								}
								isImageLoaded = true;
								isOnlineTrackLoaded = true;
								isPS3TrackLoaded = true;
								track.trackName = tName;
								track.SaveOnlineTrack();
								trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
								selectedTerrain = track.terrainIndex;
								isLoadingFail = false;
							}
							else
							{
								yield return null;
								TrackDownloader.GetInstance().errorLoading = true;
								isLoadingFail = false;
							}
						}
						else
						{
							isLoadingFail = false;
						}
					}
					if (TrackDownloader.GetInstance().errorLoading)
					{
						// When the failure is on the first online entry, the selection falls back
						// to the first built-in track. Otherwise the missing-image texture is
						// shown, and it cannot start the game.
						if (listIndex == 0)
						{
							trackType = Track.ORIGINAL_TYPE;
							trackName = trackList[listIndex];
							trackName2 = string.Copy(trackName);
							tName = trackName.Replace(" ", "_");
							if (RuntimeServices.EqualityOperator(track, null))
							{
								track = new Track(tName, Track.ORIGINAL_TYPE);
							}
							else
							{
								track.trackName = tName;
								track.trackType = Track.ORIGINAL_TYPE;
							}
							if (track.LoadTrack())
							{
								UnityEngine.Object.Destroy(trackImage);
								trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
								trackImage.LoadImage(track.imageData);
								if (IsTrackCompleted())
								{
									trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
									trackImage.Apply();
								}
								trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
								isImageLoaded = true;
								isOnlineTrackLoaded = true;
								isPS3TrackLoaded = true;
								selectedTerrain = track.terrainIndex;
							}
						}
						else
						{
							trackImage = (Texture2D)UnityEngine.Object.Instantiate(noImage);
							isImageLoaded = false;
							isOnlineTrackLoaded = true;
							isPS3TrackLoaded = true;
						}
					}
				}
			}
			else if (trackType == Track.ORIGINAL_TYPE)
			{
				isPS3TrackLoaded = false;
				isOnlineTrackLoaded = false;
				// Built-in tracks load synchronously. A failed load still releases the busy flags
				// so that navigation keeps working.
				trackName = trackList[listIndex];
				tName = trackName.Replace(" ", "_");
				trackName2 = string.Copy(trackName);
				if (RuntimeServices.EqualityOperator(track, null))
				{
					track = new Track(tName, trackType);
				}
				else
				{
					track.trackName = tName;
					track.trackType = trackType;
				}
				UnityEngine.Object.Destroy(trackImage);
				trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
				if (track.LoadTrack())
				{
					trackImage.LoadImage(track.imageData);
					if (IsTrackCompleted())
					{
						trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
						trackImage.Apply();
					}
					selectedTerrain = track.terrainIndex;
					trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
					isImageLoaded = true;
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
					isButtonPressed = false;
				}
				else
				{
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
				}
			}
			else if (listIndex > -1 && customTrackList.Length > 0)
			{
				isPS3TrackLoaded = false;
				isOnlineTrackLoaded = false;
				trackName = customTrackList[listIndex];
				tName = trackName.Replace(" ", "_");
				trackName2 = string.Copy(trackName);
				if (RuntimeServices.EqualityOperator(track, null))
				{
					track = new Track(tName, trackType);
				}
				else
				{
					track.trackName = tName;
					track.trackType = trackType;
				}
				UnityEngine.Object.Destroy(trackImage);
				trackImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
				if (track.LoadCustomTrack())
				{
					trackImage.LoadImage(track.imageData);
					if (IsTrackCompleted())
					{
						trackImage.SetPixels(179, 129, 20, 20, checkedImage.GetPixels());
						trackImage.Apply();
					}
					selectedTerrain = track.terrainIndex;
					trackAuthor = RuntimeServices.op_Addition("by: ", track.author);
					isImageLoaded = true;
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
					isButtonPressed = false;
				}
				else
				{
					isOnlineTrackLoaded = true;
					isPS3TrackLoaded = true;
				}
			}
		}
	}

	/// <summary>
	/// Updates only the shown name for the current index, with no loading. It is used while
	/// scrolling is held. An index out of range leaves the old name.
	/// </summary>
	public virtual void UpdateTrackName()
	{
		if (trackType == Track.ONLINE_TYPE && onlineTrackList != null && onlineTrackList.Length > listIndex)
		{
			trackName2 = onlineTrackList[listIndex];
		}
		if (trackType == Track.ORIGINAL_TYPE && trackList.Length > listIndex)
		{
			trackName2 = trackList[listIndex];
		}
		if (trackType == Track.CUSTOM_TYPE && customTrackList != null && customTrackList.Length > listIndex)
		{
			trackName2 = customTrackList[listIndex];
		}
	}

	/// <summary>
	/// Linear search of trackTimeList for an entry whose first '|' field equals trackName with
	/// spaces. "Hill Run|..." matches only the name "Hill Run".
	/// </summary>
	public virtual bool IsTrackCompleted()
	{
		pair = string.Empty;
		for (i = 0; i < trackTimeList.length; i++)
		{
			string[] parts = ((string)trackTimeList[i]).Split("|"[0]);
			pair = parts[0];
			if (pair == trackName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry recorded for trackName, leaving any later duplicates.
	/// </summary>
	public virtual void ResetCompletedTrack()
	{
		pair = string.Empty;
		for (i = 0; i < trackTimeList.length; i++)
		{
			pair = ((string)trackTimeList[i]).Split("|"[0])[0];
			if (pair.Equals(trackName))
			{
				trackTimeList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Finds trackName in the list for the current type and syncs the slider to it. An unknown name
	/// selects index 0.
	/// </summary>
	public virtual void GetIndexFromName()
	{
		string[] list = null;
		list = ((trackType != Track.ORIGINAL_TYPE) ? ((trackType != Track.ONLINE_TYPE) ? customTrackList : onlineTrackList) : trackList);
		listIndex = 0;
		for (int j = 0; j < list.Length; j++)
		{
			if (list[j].Equals(trackName))
			{
				listIndex = j;
				break;
			}
		}
		isTrackFound = true;
		trackSliderPos = listIndex;
		prevTrackSliderPos = trackSliderPos;
	}

	/// <summary>
	/// Turns rating into five stars. A star is full above i - 0.25, half above i - 0.75, and empty
	/// otherwise. For 3.4: three full stars, then a half star (3.4 is above 3.25), then an empty
	/// one.
	/// </summary>
	public virtual void RatingToStars()
	{
		i = 1;
		while (i < 6)
		{
			if (!(rating <= (float)i - 0.25f))
			{
				stars[i - 1] = fullstar;
			}
			else if (!(rating <= (float)i - 0.75f))
			{
				stars[i - 1] = halfstar;
			}
			else
			{
				stars[i - 1] = emptystar;
			}
			i++;
		}
	}

	/// <summary>
	/// Replaces the shown name's first character with its code minus 64 when that is positive, so
	/// "A..." shows as "1...". Characters with codes of 64 or less, such as digits, are left as
	/// they are. trackName must be non-empty.
	/// </summary>
	public virtual void FixTrackName()
	{
		trackName2 = string.Copy(trackName);
		firstChar = trackName2[0];
		char2Int = Convert.ToInt32(firstChar) - 64;
		if (char2Int > 0)
		{
			trackName2 = RuntimeServices.op_Addition(char2Int.ToString(), trackName2.Substring(1));
		}
	}

	/// <summary>
	/// Returns the same coroutine as GetRating2, so the caller must still pass it to
	/// StartCoroutine.
	/// </summary>
	public virtual IEnumerator GetRating()
	{
		return GetRating2();
	}

	/// <summary>
	/// Requests the rating of the online track at listIndex and sends an MD5 of the underscored
	/// name with a fixed suffix as the Hash parameter. The answer is used only if the selection
	/// still names the same track, so a reply that arrives after a scroll is dropped.
	/// </summary>
	public virtual IEnumerator GetRating2()
	{
		if (!netAccess || restricted)
		{
			yield break;
		}
		if (isDownloadingRating || !isOnlineTrackLoaded || !isPS3TrackLoaded)
		{
			yield break;
		}
		// Taken before the request and released one second after the answer, so at most one
		// request runs at a time and requests are spaced at least a second apart.
		isDownloadingRating = true;
		trackRanking = onlineTrackList[listIndex];
		trackRanking = trackRanking.Replace(" ", "_");
		hash = Md5.Md5Sum(RuntimeServices.op_Addition(trackRanking, "HASH_SECRET_PLACEHOLDER"));
		bool isError = false;
		WWW go = null;
		try
		{
			go = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://www.ratings.example/Motorbike/GetRating.php?Track=", trackRanking), "&Hash="), hash));
		}
		catch (Exception)
		{
			isError = true;
			Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$  Error getting rating 2 ");
		}
		yield return go;
		if (go.text.Length > 0 && !isError && trackRanking.Equals(onlineTrackList[listIndex].Replace(" ", "_")))
		{
			if (go.error != null)
			{
				rating = -1f;
			}
			else
			{
				// The response body is read as a number; any error gives -1, which hides the
				// stars.
				rating = UnityBuiltins.parseFloat(go.text);
			}
		}
		else
		{
			rating = -1f;
		}
		RatingToStars();
		yield return new WaitForSeconds(1f);
		isDownloadingRating = false;
		isButtonPressed = false;
	}

	public virtual void Main()
	{
	}
}
