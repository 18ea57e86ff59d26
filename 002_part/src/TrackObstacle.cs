/*
 * Holds one obstacle's name, track ID, dynamic flag, position, rotation and scale as plain fields;
 * both constructors start with zeroed three-element position and rotation arrays, isDynamic true
 * and scale 50.
 */
using UnityEngine;

public class TrackObstacle
{
    public string name;
    public int trackID;
    public bool isDynamic;
    public float[] position;
    public float[] rotation;
    public float scale;

    public TrackObstacle()
    {
        name = string.Empty;
        trackID = 0;
        position = new float[3];
        rotation = new float[3];
        isDynamic = true;
        scale = 50;
    }
    public TrackObstacle(string name, int trackID)
    {
        this.name = name;
        this.trackID = trackID;
        position = new float[3];
        rotation = new float[3];
        isDynamic = true;
        scale = 50;
    }
}
