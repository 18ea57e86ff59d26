/*
 * Makes this object follow the pose of a matching part inside a cloned static bike, found by
 * rebuilding its own hierarchy path. Begin resolves the target once from Start, and LateUpdate
 * then copies the target's position and rotation each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class GhostDuplicator : MonoBehaviour
{
	public bool isReal = true;

	private Transform myTransform;

	private Transform myTarget;

	private Transform myRoot;

	private int myID;

	private bool canBegin;

	public virtual void Start()
	{
		myTransform = transform;
		Begin();
	}

	public virtual void Begin()
	{
		string text = string.Empty;
		Transform current = transform;
		// The object must sit under an ancestor whose name contains Moto. For example, Wheel under
		// Body under Moto2 gives "Body/Wheel", which becomes "Moto_Static(Clone)2/Body/Wheel".
		while (!current.name.Contains("Moto"))
		{
			text = current.name + ((!text.Equals(string.Empty)) ? ("/" + text) : text);
			current = current.parent;
		}
		if (current.name.Contains("2"))
		{
			myID = 2;
		}
		else
		{
			myID = 1;
		}
		if (myID == 1)
		{
			text = "Moto_Static(Clone)/" + text;
		}
		else
		{
			text = "Moto_Static(Clone)2/" + text;
		}
		if (!isReal)
		{
			// Copies that are not real look up the path with its last character dropped.
			text = text.Substring(0, text.Length - 1);
		}
		if (GameObject.Find(text) != null)
		{
			myTarget = GameObject.Find(text).transform;
			myRoot = myTarget.root;
		}
		canBegin = true;
	}

	public virtual void LateUpdate()
	{
		if (canBegin)
		{
			// myRoot is set only when Find succeeded, so during replay this removes a copy whose
			// target was never resolved.
			if (GUISettingss.isOnReplay && myRoot == null)
			{
				if (myTarget != null)
				{
					UnityEngine.Object.Destroy(myTarget.gameObject);
				}
				UnityEngine.Object.Destroy(gameObject);
			}
			if (myTarget != null)
			{
				myTransform.position = myTarget.position;
				myTransform.rotation = myTarget.rotation;
			}
		}
	}
}
