using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// On each firework: records its spawn for the replay and removes it after timeLimit seconds.
/// </summary>
[Serializable]
public class FireworkControl : MonoBehaviour
{
	public float timeLimit = 3;

	public sbyte fireworkType;

	public virtual IEnumerator Start()
	{
		// Replayed fireworks are spawned while the recorder plays back, so they are not recorded again.
		if (Recorder.Instance != null && Recorder.Instance.IsRecording)
		{
			RecordedFirework recordedFirework = (RecordedFirework)UnityEngine.Object.FindObjectOfType(typeof(RecordedFirework));
			if (recordedFirework != null)
			{
				recordedFirework.RecordData(fireworkType, transform.position);
			}
		}
		// Moto2 sets timeLimit right after Instantiate, before Start runs.
		yield return new WaitForSeconds(timeLimit);
		UnityEngine.Object.Destroy(gameObject);
	}
}
