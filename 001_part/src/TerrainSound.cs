/*
 * Plays terrainSound at the effects volume, with a random pitch, whenever an object whose name
 * contains "Wheel" collides with this terrain.
 */
using System;
using UnityEngine;
[Serializable]
public class TerrainSound : MonoBehaviour
{
	public AudioClip terrainSound;

	public virtual void OnCollisionEnter( Collision collision )
	{

		if( collision.gameObject.name.IndexOf("Wheel") != -1 )
		{
			audio.pitch = UnityEngine.Random.Range( 0.7f, 0.85f );
			
			audio.PlayOneShot( terrainSound, GUISettingss.volumeFX );
														   
		}
	}

}
