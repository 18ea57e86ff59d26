using System;
using UnityEngine;

/// <summary>
/// On the bike's "Rider" object: reports a crashed rider to the game and leans the rider with the
/// player's balance input.
/// </summary>
[Serializable]
public class RiderAnimControl : MonoBehaviour
{
	public bool isCrashed;

	private int playerNumber;

	private Quaternion uprightRotation;

	private float leanAngle = 15f;

	public virtual void Start()
	{
		playerNumber = transform.root.name.Contains("2") ? 2 : 1;
		uprightRotation = transform.localRotation;
	}

	public virtual void Update()
	{
		if (isCrashed)
		{
			if (playerNumber == 2)
			{
				GUISettingss.isPilot2Crashed = true;
			}
			else
			{
				GUISettingss.isPilotCrashed = true;
			}
			return;
		}
		if (GUISettingss.isOnReplay)
		{
			return;
		}
		// Positive balance leans forward, which is a turn toward -z for a bike riding toward +x.
		float balance = (playerNumber == 2) ? Moto2.balance2 : Moto2.balance1;
		Quaternion target = uprightRotation * Quaternion.Euler(0f, 0f, -balance * leanAngle);
		transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * 5f);
	}
}
