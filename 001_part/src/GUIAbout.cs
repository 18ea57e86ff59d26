/*
 * Shows a rotating about screen: a coroutine advances seqstate every 12 seconds through a game
 * logo, a "Created by" label and a second logo, and OnGUI draws whichever of the three is current.
 * Below it, OnGUI picks a text block from the unlocked flag, the number of finished cycles in
 * rollcount, and showProgress, which Update sets each frame from a held button pair.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUIAbout : MonoBehaviour {

	public GUIStyle CustomText;
	public GUIStyle TitleText;
	public Texture2D quabeTixLogo;
	public Texture2D GameLogo;
	
	[System.NonSerialized]
	public static object unlocked;
	
	private int seqstate = 0;
	
	public GUISkin skinrest;
	
	private bool showProgress = false;
	/// <summary>
	/// Counts completed three-screen cycles and is never reset after Start.
	/// </summary>
	private int rollcount = 0;
	private int navRef = 0;
	private int prevNav = 0;
	
	private bool bodyLeanZero = false;
	private bool selectZero = false;
	
	// Use this for initialization
	public void Start (){
		navRef = 0;
		prevNav = 0;
		rollcount = 0;
		showProgress = false;
		seqstate = 0;
		StartCoroutine(TimeSequencer());
		
	}
	
	// Update is called once per frame
	public void Update (){
		// Recomputed every frame, so the progress text only shows while both buttons stay held.
		if(GUISettingss.ps3 && !GUINavegation.paused && InputManager.GetButton("A", 1) && InputManager.GetButton("B", 1)) showProgress = true;
		else showProgress = false;
	}
	
	public void OnGUI (){
		
		
		GUI.skin = skinrest;
		
		
		if(seqstate == 0) 
		{
			// Draws a square box with a side of 0.7 of the screen height, centred horizontally; at
			// 1920x1080 the side is 756 and x is 960-378 = 582.
			GUI.Box(new Rect(Screen.width/2-Screen.height*.35f, 0, Screen.height*.7f, Screen.height*.7f), GameLogo);
		}
		
		if(seqstate == 1) 
		{
			GUI.Label(new Rect(Screen.width/2-200, Screen.height*.35f, 400, 100), "Created by", TitleText);
		}

		
		if(seqstate == 2) 
		{
			GUI.Box(new Rect(Screen.width/2-Screen.height*.35f, 0, Screen.height*.7f, Screen.height*.7f), quabeTixLogo);
		}
		
		string str = null;
		
		if(System.Convert.ToBoolean(unlocked)) 
		{
			str = "Thank you for supporting our developing efforts\n\nWrite any question or comments to info@studio.example\n\nFind more games and information at www.studio.example";
			
			// This text only appears once rollcount exceeds 10, which takes eleven 36-second
			// cycles (396 seconds).
			if(rollcount > 10) str = "Alex Doe\n\nSam Roe\n\nJordan Poe";
			
			// Assigned last, so while the buttons are held it replaces both the thanks text and
			// the names.
			if(showProgress) str = "Originals passed: "+GUISettingss.originalsPassed+"\n\nOnline passed: "+GUISettingss.onlinesPassed+"\n\nExclusive passed: "+GUISettingss.exclusivesPassed;
			GUI.Label(new Rect(Screen.width/2-300, Screen.height*.7f, 600, 400), str, TitleText);
		} 
		else 
		{
			str = "If you enjoy this game, please purchase the full version\n\nfrom the GameStick Store";
			GUI.Label(new Rect(Screen.width/2-300, Screen.height*.8f, 600, 400), str, TitleText);
		}
		
	}
	
	public IEnumerator TimeSequencer() {
		while(true) {
			yield return new WaitForSeconds(12);
			seqstate++;
			// Wraps 2 back to 0, so one cycle is three 12-second steps.
			if(seqstate > 2) {
				seqstate = 0;
				rollcount++;
			}
			
		}
	}

}
