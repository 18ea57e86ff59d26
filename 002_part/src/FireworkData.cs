using UnityEngine;

/// <summary>
/// One firework spawn for RecordedFirework: its time, its type (index into the firework prefabs)
/// and its position.
/// </summary>
public class FireworkData {
	public float timefr;
	public sbyte fType;
	public Vector3 pos;
	
	public FireworkData() {
		
	}
	
	public FireworkData(float timefr, sbyte fType, Vector3 pos) {
		this.timefr = timefr;
		this.fType = fType;
		this.pos = pos;
	}
}
