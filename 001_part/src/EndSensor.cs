using System;
using UnityEngine;

/// <summary>
/// On the end goal: the first bike to enter its trigger wins, ends the track and stops recording.
/// </summary>
[Serializable]
public class EndSensor : MonoBehaviour
{
	[NonSerialized]
	public static int winner;

	public virtual void OnTriggerEnter(Collider other)
	{
		string rootName = other.transform.root.name;
		if (rootName.Contains("Moto") && winner == 0)
		{
			// A "2" in the bike's name means player 2, as Moto2 decides it.
			winner = rootName.Contains("2") ? 2 : 1;
			GUISettingss.isEndReached = true;
			Recorder.Instance.StopRecording();
		}
	}
}
