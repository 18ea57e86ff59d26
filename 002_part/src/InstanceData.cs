/*
 * Holds one timed sample of a spawned instance: a male flag, bike style, time, position, rotation
 * and a destroy flag, all set by the constructor.
 */
using UnityEngine;

public class InstanceData {
	public bool isMale;
	
	public float timefr;
	public int bikeStyle;
	public Vector3 pos;
	public Quaternion rot;
	public bool isToDestroy;
	
	public InstanceData(bool isMale, int bikeStyle, float timefr, Vector3 pos, Quaternion rot, bool isToDestroy) {
		this.isMale = isMale;
		this.timefr = timefr;
		this.pos = pos;
		this.rot = rot;
		this.bikeStyle = bikeStyle;
		this.isToDestroy = isToDestroy;
	}
}
