using UnityEngine;

[System.Serializable]
public class ListenerController: MonoBehaviour {
	private AudioSource myAudio;
	
	// Use this for initialization
	public virtual new void Start (){
		myAudio = this.gameObject.GetComponent("AudioSource") as AudioSource;
	}
	
	// Update is called once per frame
	public virtual new void Update (){
		// Applies one fifth of the effect setting every frame; for example, volumeFX 1 gives 0.2.
		myAudio.volume = (GUISettingss.volumeFX * 0.2f);
	}
}
