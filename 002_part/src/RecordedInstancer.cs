using UnityEngine;

/// <summary>
/// Empty component; it holds no state and takes part in no recording.
/// </summary>
public class RecordedInstancer : MonoBehaviour {
	// Use this for initialization
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () {
		
	}
}
