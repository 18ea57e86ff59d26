/*
 * Plays the songs array in shuffled order on this object's AudioSource across scene loads, and
 * keeps its volume equal to GUISettingss.volumeBG every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BackgroundMusic: MonoBehaviour {
	public AudioClip[] songs ;
	
	public UnityScript.Lang.Array playedSongs = new UnityScript.Lang.Array();
	
	public virtual new void Awake (){
		DontDestroyOnLoad(((Component)this.gameObject.transform).gameObject);
	}
	
	// Use this for initialization
	public virtual new void Start (){
		gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		StartCoroutine(PlaySongs());
	}
	
	// Update is called once per frame
	public virtual new void Update (){
		if ((gameObject.GetComponent<AudioSource>().volume != GUISettingss.volumeBG)) {
			gameObject.GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		}
	}
	
	public virtual new IEnumerator PlaySongs (){
		// Polls every 3 seconds while the Splash scene is loaded, then waits 6 more seconds before
		// the first song.
		while (Application.loadedLevelName == "Splash") {
			
			yield return new WaitForSeconds(3);}
		yield return new WaitForSeconds(6);
		
		while (true) {
			
			// Once every index has played, the history is cleared so a new round starts.
			if ((playedSongs.length >= this.songs.Length)) {
				playedSongs = new UnityScript.Lang.Array();
			}
			int songIndex = UnityEngine.Random.Range(0, (songs).Length);
			
			// Rerolls one frame at a time until it hits an index not yet played this round.
			while (playedSongs.Contains(songIndex)) {
				songIndex = UnityEngine.Random.Range(0, (songs).Length);
				yield return 0;
			}
			playedSongs.Add(songIndex);
			gameObject.GetComponent<AudioSource>().clip = this.songs[songIndex];
			gameObject.GetComponent<AudioSource>().Play();
			yield return 0;
			
			while (gameObject.GetComponent<AudioSource>().isPlaying) {
				
				yield return 0;}
			
			// WaitForSeconds counts scaled time, so scaling by timeScale keeps the gap near 2 real
			// seconds; at 0.5 it waits 1 scaled second.
			yield return new WaitForSeconds((2 * Time.timeScale));
		}
	}
}
