/*
 * Runs the navigation bar that switches between the Game, Settings, Editor and About scenes. It
 * has a small mouse layout that appears near the top of the screen and a larger PS3 layout that a
 * pad drives while paused. It also draws the remote camera's render texture into half the screen
 * in multiplayer, offers a windowed/fullscreen button, and writes settings from GUISettingss to
 * PlayerPrefs at scene start and on quit. Pad selections and the mouse Game button go through the
 * LoadScene coroutine, whose static loadingScene and loading flags are public. The other buttons
 * call Application.LoadLevel directly.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUINavegation : MonoBehaviour
{
    public GUISkin skinleft;
    public GUISkin skincenter;
    public GUISkin skinright;
    public GUISkin skinalone;
    public RenderTexture rendTexture;
    public GUISkin skinleftPS3;
    public GUISkin skincenterPS3;
    public GUISkin skinrightPS3;
    [System.NonSerialized]
    public static bool showSecondCamera;
    [System.NonSerialized]
    public static bool paused;

    private bool showBar = true;
    private bool showFS  = true;
    /// <summary>
    /// Index of the highlighted PS3 button: 0 Game, 1 Settings, 2 Editor, 3 About. Start sets it
    /// from the loaded scene and the D-pad moves it.
    /// </summary>
    private int navRef;
    /// <summary>
    /// Edge-detection latch: a D-pad press moves navRef once, and it only moves again after all
    /// four left/right buttons on both pads are released.
    /// </summary>
    private bool bodyLeanZero = true;
    /// <summary>
    /// Same latch for the Y/X1 pause toggle on pad 1.
    /// </summary>
    private bool menuZero     = true;
    [System.NonSerialized]
    public static bool loading;
    [System.NonSerialized]
    public static bool saving;
    [System.NonSerialized]
    public static bool diskUsed;
    [System.NonSerialized]
    public static bool loadingScene;
    private bool navProtect = true;

    public IEnumerator Start()
    {
        loadingScene = false;
        paused       = false;
        // The loading flag stays set until unused assets from the previous scene have been
        // unloaded.
        yield return Resources.UnloadUnusedAssets();
        loading = false;
        if (Application.loadedLevelName == "Game") navRef = 0;
        if (Application.loadedLevelName == "Settings") navRef = 1;
        if (Application.loadedLevelName == "Editor") navRef = 2;
        if (Application.loadedLevelName == "About") navRef = 3;

        // Game speed starts at 6; the Game-scene pause toggle in Update compares against this
        // exact value.
        Time.timeScale = 6.0f;
        AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
        foreach (AudioSource audio in sources) audio.maxDistance = 10000;

        // Preferences are written each time a scene holding this component starts.
        SavePreferences();
    }

    public void Update ()
    {
        if (GUISettingss.showNavBar) showBar = true;
        else {
            // Input.mousePosition counts up from the bottom, so this rect is the top tenth of the
            // screen, where the bar is drawn; moving into the lower 90% hides it again.
            if (new Rect(0, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f).Contains(Input.mousePosition)) showBar = true;
            if (new Rect(0, 0, Screen.width, Screen.height * 0.9f).Contains(Input.mousePosition)) showBar = false;
        }

        if (Screen.fullScreen) {
            // The fullscreen button sits at the bottom edge, so the bottom tenth shows it and the
            // rest hides it; in windowed mode showFS keeps its last value.
            if (new Rect(0, Screen.height * 0.1f, Screen.width, Screen.height * 0.9f).Contains(Input.mousePosition)) showFS = false;
            if (new Rect(0, 0, Screen.width, Screen.height * 0.1f).Contains(Input.mousePosition)) showFS = true;
        }

        if (GUISettingss.ps3)
        {
            if (paused)
            {
                // While a Settings control is selected (GUISettingss.navRef above -1) the bar
                // ignores the pad.
                if (Application.loadedLevelName == "Settings" && GUISettingss.navRef > -1) return;

                if (!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2)) bodyLeanZero = true;

                if (bodyLeanZero) if (InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2))
                {
                    bodyLeanZero = false;
                    // navRef is clamped, not wrapped: left at 0 stays 0, right at 3 stays 3.
                    navRef-= 1;
                    if (navRef < 0) navRef = 0;
                }

                if (bodyLeanZero) if (InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2))
                {
                    bodyLeanZero = false;
                    navRef+= 1;
                    if (navRef > 3) navRef = 3;
                }

                // Acting on the release of A on either pad loads the highlighted scene once per
                // press.
                if (InputManager.GetButtonUp("A", 1) || InputManager.GetButtonUp("A", 2))
                {
                    if (navRef == 0) StartCoroutine(LoadScene("Game"));
                    if (navRef == 1) StartCoroutine(LoadScene("Settings"));
                    if (navRef == 2) StartCoroutine(LoadScene("Editor"));
                    if (navRef == 3) StartCoroutine(LoadScene("About"));
                }
            }

            if (!InputManager.GetButton("Y", 1) && !InputManager.GetButton("X1", 1)) menuZero = true;

            if (menuZero) if (InputManager.GetButton("Y", 1) || InputManager.GetButton("X1", 1))
            {
                menuZero = false;

                // menuZero is already cleared here, so a press swallowed in Settings still needs a
                // release before the next one counts.
                if (Application.loadedLevelName == "Settings" && GUISettingss.navRef > -1) return;

                paused = !paused;
                if (Application.loadedLevelName == "Game")
                {
                    // The toggle is decided by the current timeScale, not by paused: 6 becomes 0.5
                    // and every source except the one on the object named Radio Station is muted,
                    // while any other value goes back to 6 and unmutes all.
                    if (Time.timeScale == 6.0f)
                    {
                        Time.timeScale = 0.5f;
                        AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                        foreach (AudioSource audio in sources) if (audio.transform.name != "Radio Station") audio.mute = true;
                    }
                    else
                    {
                        Time.timeScale = 6.0f;
                        AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                        foreach (AudioSource audio in sources) audio.mute = false;
                    }
                }
            }
        }
    }

    public IEnumerator LoadScene(string myScene)
    {
        // Only one load runs at a time; a call made while loadingScene is set returns at once.
        if (loadingScene) yield break;
        loadingScene = true;

        if (Application.loadedLevelName == "Settings")
        {
            // Leaving Settings for Game is refused, and the guard released, until
            // GUISettingss.isImageLoaded is true and initialLoad is false.
            if (myScene == "Game") if (!GUISettingss.isImageLoaded || GUISettingss.initialLoad)
            {
                loadingScene = false;
                yield break;
            }
            if (myScene == "Game") loading = true;
            GUISettingss.settingsGroup = 1;
            // WaitForSeconds counts scaled time, so at the timeScale of 6 set in Start this wait
            // lasts about one real second.
            yield return new WaitForSeconds (6);
        }

        yield return Resources.UnloadUnusedAssets();
        // loading is raised only when the target is Game; Start in the next scene clears it after
        // its asset unload.
        if (myScene == "Game") loading = true;
        Application.LoadLevel(myScene);
        loadingScene = false;
    }

    public void OnGUI()
    {
        // Nothing from this component is drawn while GUISettingss.isTakingImage is set.
        if (GUISettingss.isTakingImage) return;

        // Multiplayer
        if (Application.loadedLevelName == "Game" && GUISettingss.multiplayer && showSecondCamera) // Remote camera
        {
            // Landscape
            if (GUISettingss.gameMode == 1)
            {
                // The group clips to the right half of the screen, and the texture is drawn
                // screen-sized and shifted left by half a width, so only the texture's right half
                // shows there.
                GUI.BeginGroup(new Rect(Screen.width * 0.5f, 0, Screen.width * 0.5f, Screen.height));
                    GUI.DrawTexture(new Rect(-Screen.width * 0.5f, 0, Screen.width, Screen.height), rendTexture, ScaleMode.StretchToFill, false, 0);
                GUI.EndGroup ();
            }

            // Portrait
            if (GUISettingss.gameMode == 2)
            {
                // Same idea vertically: GUI y grows downward, so this is the lower half of the
                // screen showing the lower half of the texture.
                GUI.BeginGroup(new Rect(0, Screen.height * 0.5f, Screen.width, Screen.height * 0.5f));
                    GUI.DrawTexture(new Rect(0, -Screen.height * 0.5f, Screen.width, Screen.height), rendTexture, ScaleMode.StretchToFill, false, 0);
                GUI.EndGroup ();
            }
        }

        // PS3

        if (GUISettingss.ps3)
        {
            if (paused)
            {
                // The bar is disabled until an online track is loaded; GUI.enabled is set back
                // before the controls below it.
                GUI.enabled = GUISettingss.isOnlineTrackLoaded;

                string Text;
                if (Application.loadedLevelName == "Game") Text = "New Game"; else Text = "Game";

                GUI.skin = skinleftPS3;
                // Four 160x96 buttons at offsets -320, -160, 0 and +160 from the center make a
                // 640-pixel bar; on a 1280-wide screen they start at x 320, 480, 640 and 800.
                if (GUI.Button(new Rect(Screen.width/2-320, 0, 160, 96), Text)) Application.LoadLevel("Game");

                GUI.skin = skincenterPS3;
                if (GUI.Button(new Rect(Screen.width/2-160, 0, 160, 96), "Settings")) Application.LoadLevel("Settings");
                if (GUI.Button(new Rect(Screen.width/2, 0, 160, 96), "Editor")) Application.LoadLevel("Editor");

                GUI.skin = skinrightPS3;
                if (GUI.Button(new Rect(Screen.width/2+160, 0, 160, 96), "About")) Application.LoadLevel("About");

                // Overlay selection grids
                GUI.skin = skinleftPS3;
                // A one-item SelectionGrid with selection 0, drawn over the button at navRef,
                // renders that button in the selected style to mark the pad's current choice.
                if (navRef == 0) GUI.SelectionGrid(new Rect(Screen.width/2-320, 0, 160, 96), 0, new string[] { Text }, 1);
                GUI.skin = skincenterPS3;
                if (navRef == 1) GUI.SelectionGrid(new Rect(Screen.width/2-160, 0, 160, 96), 0, new string[] { "Settings" }, 1);
                if (navRef == 2) GUI.SelectionGrid(new Rect(Screen.width/2, 0, 160, 96), 0, new string[] { "Editor" }, 1);
                GUI.skin = skinrightPS3;
                if (navRef == 3) GUI.SelectionGrid(new Rect(Screen.width/2+160, 0, 160, 96), 0, new string[] { "About" }, 1);
            }
        }

        // Not PS3

        else {

        if (showBar)
        {
            GUI.enabled = GUISettingss.isOnlineTrackLoaded;

            string Text;
            if (Application.loadedLevelName == "Game") Text = "New Game"; else Text = "Game";

            GUI.skin = skinleft;
            // The whole mouse bar is hidden in the Game scene while VideoControl.saveVideo is set.
            if (Application.loadedLevelName != "Game" || !VideoControl.saveVideo)
            {
            // Four 80x30 buttons at offsets -160, -80, 0 and +80 make a 320-pixel bar. Only this
            // one goes through LoadScene, and as New Game it also sets GUISettingss.startNewGame
            // first.
            if (GUI.Button(new Rect(Screen.width/2-160, 0, 80, 30), Text))
            {
                if (Text == "New Game") GUISettingss.startNewGame = true;
                StartCoroutine(LoadScene("Game"));
            }
            GUI.skin = skincenter;
            if (GUI.Button(new Rect(Screen.width/2-80, 0, 80, 30), "Settings")) Application.LoadLevel("Settings");
            if (GUI.Button(new Rect(Screen.width/2, 0, 80, 30), "Editor")) Application.LoadLevel("Editor");

            GUI.skin = skinright;
            if (GUI.Button(new Rect(Screen.width/2+80, 0, 80, 30), "About")) Application.LoadLevel("About");

            // Overlay selection grids
            GUI.skin = skincenter;
            // The highlight follows the loaded scene name; the Game button never gets an overlay.
            if (Application.loadedLevelName == "Settings") GUI.SelectionGrid(new Rect(Screen.width/2-80, 0, 80, 30), 0, new string[] { "Settings" }, 1);
            if (Application.loadedLevelName == "Editor") GUI.SelectionGrid(new Rect(Screen.width/2, 0, 80, 30), 0, new string[] { "Editor" }, 1);
            GUI.skin = skinright;
            if (Application.loadedLevelName == "About") GUI.SelectionGrid(new Rect(Screen.width/2+80, 0, 80, 30), 0, new string[] { "About" }, 1);
            }
        }

        // Reset so the fullscreen button stays usable even when the bar above was disabled.
        GUI.enabled = true;
        GUI.skin = skinalone;
        if (Application.loadedLevelName != "Editor" && showFS)
        {
        // On netbooks the button switches between 750x450 windowed and 1024x600 fullscreen;
        // elsewhere it only appears in fullscreen and switches to 960x540 windowed.
        if (GUISettingss.netbook)
        {
            if (Screen.fullScreen)
            {
                if (GUI.Button(new Rect(Screen.width/2-60, Screen.height-30, 120, 30), "Windowed Mode")) Screen.SetResolution (750, 450, false);
            }
            else
            {
                if (GUI.Button(new Rect(Screen.width/2-60, Screen.height-30, 120, 30), "Fullscreen Mode")) Screen.SetResolution (1024, 600, true);
            }
        }
        else
        {
            if (Screen.fullScreen)
            {
                if (GUI.Button(new Rect(Screen.width/2-60, Screen.height-30, 120, 30), "Windowed Mode")) Screen.SetResolution (960, 540, false);
            }
        }
        }

        } // ~PS3
    }

    public void SavePreferences()
    {
        PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
        PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
        PlayerPrefs.SetString("Track", GUISettingss.trackName);
        PlayerPrefs.SetInt("TrackType", GUISettingss.trackType);
        PlayerPrefs.SetInt("Terrain", GUISettingss.selectedTerrain);
        // Booleans are stored as the ints 1 or 0.
        PlayerPrefs.SetInt("ShowShadows", GUISettingss.showShadows ? 1 : 0);
        PlayerPrefs.SetInt("ShowInstructions", GUISettingss.showInstructions ? 1 : 0);
        PlayerPrefs.SetInt("NightMode", GUISettingss.nightMode ? 1 : 0);
        PlayerPrefs.SetInt("FastRender", GUISettingss.fastRender ? 1 : 0);
        PlayerPrefs.SetInt("FasterRender", GUISettingss.fasterRender ? 1 : 0);
        PlayerPrefs.SetInt("NavigationBar", GUISettingss.showNavBar ? 1 : 0);
        PlayerPrefs.SetInt("SettingsBar", GUISettingss.showSetBar ? 1 : 0);
        PlayerPrefs.SetInt("GameMode", GUISettingss.gameMode);
        // The two-player arrays are read at indices 0 and 1 and saved under keys ending in 1 and
        // 2.
        PlayerPrefs.SetInt("Pilot1", GUISettingss.pilot[0]);
        PlayerPrefs.SetInt("Pilot2", GUISettingss.pilot[1]);
        PlayerPrefs.SetInt("Bike1", GUISettingss.bike[0]);
        PlayerPrefs.SetInt("Bike2", GUISettingss.bike[1]);
        PlayerPrefs.SetInt("RiderStyle1", GUISettingss.riderStyle[0]);
        PlayerPrefs.SetInt("RiderStyle2", GUISettingss.riderStyle[1]);
        PlayerPrefs.SetInt("BikeStyle1", GUISettingss.bikeStyle[0]);
        PlayerPrefs.SetInt("BikeStyle2", GUISettingss.bikeStyle[1]);
        string trackTimeString = "";
        // Entries are joined with the separator between items and none after the last, so times a,
        // b, c give a, sep, b, sep, c; an empty list saves an empty string.
        for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
        {
            trackTimeString += GUISettingss.trackTimeList[i];
            if (i < GUISettingss.trackTimeList.length-1) trackTimeString += "�";
        }
        PlayerPrefs.SetString("TrackTimes", trackTimeString);
        string ratedTracksString = "";
        // Rated tracks are joined the same way, one per line.
        for (int i = 0; i < GUISettingss.ratedTracks.length; i++)
        {
            ratedTracksString += GUISettingss.ratedTracks[i];
            if (i < GUISettingss.ratedTracks.length-1) ratedTracksString += "\n";
        }
        PlayerPrefs.SetString("RatedTracks", ratedTracksString);
    }

    /// <summary>
    /// Saving again on quit also keeps changes made after the scene started.
    /// </summary>
    public void OnApplicationQuit() { SavePreferences(); }
}
