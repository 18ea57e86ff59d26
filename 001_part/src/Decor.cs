using UnityEngine;

/// <summary>
/// Serializable lets Unity save these fields and show them in the Inspector.
/// </summary>
[System.Serializable]
public class Decor
{
    public Transform decorTransform;
    public bool rotateToSlope;
    public int chances;
    public int offsetSpaces;
}
