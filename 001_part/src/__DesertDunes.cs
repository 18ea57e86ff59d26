/*
 * Builds a terrain strip around a track line taken from GUISettingss.currentTrackPoints: a grid of
 * heights, a rendered mesh, a three-column track mesh, a chain of box colliders, a vertical skirt
 * below the track's left edge and optional decorations. Init must run before the first activation,
 * and a DeactivateTerrain call on an inactive instance runs Init. ActivateTerrain runs the stages
 * in order. Create2DArray fills mountainData, SmoothCurve reshapes it, and GenerateMesh turns it
 * into myMeshVertices and canPlant, which the later stages read. Create2DArray enlarges sideOffset
 * and baseSideOffset in place, so DeactivateTerrain puts back the values Init saved before the
 * next build.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class DesertDunes : MonoBehaviour
{
    /// <summary>
    /// Steepest allowed slope, rise over run, at a grid point for a decoration to be placed there.
    /// </summary>
    public float maxSlope;
    /// <summary>
    /// Grid columns on the left of the track. Create2DArray enlarges it to suit lineSmoothFactor.
    /// </summary>
    public int baseSideOffset;
    /// <summary>
    /// Grid rows added before and after the track points. Create2DArray enlarges it the same way.
    /// </summary>
    public int sideOffset;
    /// <summary>
    /// Extra points Smoother inserts between track points. The side offsets and the column spacing
    /// scale with it.
    /// </summary>
    public int lineSmoothFactor;
    /// <summary>
    /// A value of 1 selects SmoothSingle. Any other value selects SmoothMore and widens the grid's
    /// right side.
    /// </summary>
    public int extensionFactor;
    public float heightOffset;
    /// <summary>
    /// Scales the spacing of the right-side columns only. Init replaces zero or negative values
    /// with 1, because GenerateMesh divides by it.
    /// </summary>
    public float mountainWidthFactor;
    /// <summary>
    /// Prefab copied once per collider segment. GenerateCollider looks up a BoxCollider on it.
    /// </summary>
    public GameObject cubeCol;
    public Decor[] decorations;
    public Material MeshMaterial;
    public PhysicMaterial physMaterial;
    public float lacunarity;
    public float h;
    public float octaves;
    public float offset;
    public float scaleX;
    public float scaleY;
    /// <summary>
    /// Skirt object made by GenerateCollider2. DeactivateTerrain destroys it together with its
    /// mesh.
    /// </summary>
    private GameObject collider2;
    private Array plantsArr;
    private int arrayWidth;
    /// <summary>
    /// Copies of baseSideOffset and sideOffset before Create2DArray enlarges them.
    /// </summary>
    private int origVal1;
    private int origVal2;
    /// <summary>
    /// Smoothed track points. Only the build inside ActivateTerrain needs them, and they are
    /// dropped afterwards.
    /// </summary>
    private Vector3[] innerArray;
    private float TerrainAmplitude;
    /// <summary>
    /// Unexpanded baseSideOffset plus one. GenerateMesh uses it to place the track columns at fixed
    /// z values.
    /// </summary>
    private float origBaseOffset;
    private GameObject intCubeCol;
    private int sideDownOffset;
    /// <summary>
    /// One row per position along the track. Each row holds arrayWidth + 3 heights as boxed values,
    /// which are read back through their string form.
    /// </summary>
    private Array mountainData;
    private bool isActive;
    private Perlin perlin;
    private FractalNoise fractal;
    private GameObject myTrackObj;
    private Transform myColliderObj;
    private int myColliderOffset;
    /// <summary>
    /// Grid vertices stored column by column: the index is column * arrayLength + row.
    /// </summary>
    private Vector3[] myMeshVertices;
    private Texture2D blendTexture;
    private Texture2D trackTexture;
    /// <summary>
    /// Flags for the right-side region telling whether it is flat enough to plant.
    /// GenerateDecorations uses them once and then releases them.
    /// </summary>
    private bool[] canPlant;
    private int arrayLength;
    private bool isLoaded;
    /// <summary>
    /// True once Create2DArray has enlarged the offsets, so DeactivateTerrain knows to restore
    /// them.
    /// </summary>
    private bool hasChanged;

    /// <summary>
    /// Default settings for the fractal noise that shapes the terrain.
    /// </summary>
    public DesertDunes()
    {
        this.extensionFactor = 1;
        this.lacunarity = 6.18000f;
        this.h = 0.69000f;
        this.octaves = 8.37900f;
        this.offset = 0.75000f;
        this.scaleX = 0.02000f;
        this.scaleY = 0.10000f;
    }

    /// <summary>
    /// Sets up the child object named "Collider" as the holder of the track mesh, adds any missing
    /// mesh components, and saves the unexpanded offsets.
    /// </summary>
    public virtual void Init()
    {
        this.plantsArr = new Array();
        if (this.extensionFactor < 1)
        {
            this.extensionFactor = 1;
        }
        this.origVal1 = this.baseSideOffset;
        this.origVal2 = this.sideOffset;
        // Taken before expansion, so GenerateMesh can centre the track with it whatever
        // lineSmoothFactor is.
        this.origBaseOffset = this.baseSideOffset + 1;
        this.myTrackObj = ((Transform)((Component)this).transform.Find("Collider")).gameObject;
        if (!((Object)((Component)this).gameObject.GetComponent("MeshFilter")))
        {
            ((Component)this).gameObject.AddComponent("MeshFilter");
        }
        if (!((Object)((Component)this).gameObject.GetComponent("MeshRenderer")))
        {
            ((Component)this).gameObject.AddComponent("MeshRenderer");
        }
        if (!((Object)this.myTrackObj.GetComponent("MeshFilter")))
        {
            this.myTrackObj.AddComponent("MeshFilter");
        }
        // A provisional value. Create2DArray overwrites it with the expanded sideOffset minus 15.
        this.sideDownOffset = this.sideOffset - 10;
        // Computed from the unexpanded sideOffset and kept across builds. For sideOffset 20 it is
        // 5, so the track mesh and colliders start 5 rows into the grid.
        this.myColliderOffset = this.sideOffset - 15;
        if (0 >= this.mountainWidthFactor)
        {
            this.mountainWidthFactor = 1;
        }
        return;
    }

    /// <summary>
    /// Rebuilds everything from the current track points. The order is fixed: the heights need
    /// innerArray and the noise, the mesh needs the heights, and the track and colliders read
    /// myMeshVertices.
    /// </summary>
    public virtual void ActivateTerrain()
    {
        if ((Object)this.blendTexture)
        {
            Object.Destroy(this.blendTexture);
        }
        if ((Object)this.trackTexture)
        {
            Object.Destroy(this.trackTexture);
        }
        // A new Perlin instance for each activation. The sampling also adds Time.time, so the
        // terrain differs from one build to the next.
        this.perlin = new Perlin();
        this.fractal = new FractalNoise(this.h, this.lacunarity, this.octaves, this.perlin);
        this.isActive = true;
        this.Create2DArray();
        this.SmoothCurve();
        this.GenerateMesh();
        this.GenerateTrack();
        this.GenerateCollider();
        // The smoothed points are needed only while building, so they are released here.
        this.innerArray = null;
        return;
    }

    /// <summary>
    /// Tears down everything ActivateTerrain built and restores the offsets it enlarged. On an
    /// inactive instance it runs Init instead.
    /// </summary>
    public virtual void DeactivateTerrain()
    {
        if (this.isActive)
        {
            if (this.hasChanged)
            {
                this.sideOffset = this.origVal2;
                this.baseSideOffset = this.origVal1;
            }
            this.hasChanged = false;
            this.isActive = false;
            ((MeshFilter)((Component)this).GetComponent("MeshFilter")).mesh.Clear();
            ((MeshFilter)this.myTrackObj.GetComponent("MeshFilter")).mesh.Clear();
            // Destroying the container also removes every box collider that GenerateCollider put
            // under it.
            Object.Destroy((Object)((Component)this.myColliderObj).gameObject);
            Transform plant;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.plantsArr);
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current;
                // plantsArr is an untyped array, so each element is converted to Transform before
                // its object is destroyed.
                if (!(obj is Transform))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(Transform));
                }
                plant = (Transform)obj;
                Object.Destroy((Object)((Component)plant).gameObject);
                UnityRuntimeServices.Update(enumerator, plant);
            }
            this.plantsArr.Clear();
            Object.Destroy((Object)((MeshFilter)this.collider2.GetComponent("MeshFilter")).mesh);
            Object.Destroy((Object)this.collider2);
        }
        else
        {
            this.Init();
        }
        return;
    }

    /// <summary>
    /// Lays out the raw height grid: flat start rows, track heights in the three track columns, and
    /// flat end rows.
    /// </summary>
    public virtual void Create2DArray()
    {
        Array rows = new Array();
        // Scales the offsets for the extra smoothed points. For sideOffset 20 and lineSmoothFactor
        // 2 the result is 20 + 19 * 2 = 58.
        this.sideOffset = this.sideOffset + (this.sideOffset - 1) * this.lineSmoothFactor;
        this.baseSideOffset = this.baseSideOffset + (this.baseSideOffset - 1) * this.lineSmoothFactor;
        this.sideDownOffset = this.sideOffset - 15;
        this.hasChanged = true;
        this.innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, this.lineSmoothFactor);
        this.arrayLength = this.innerArray.Length + this.sideOffset * 2;
        // For baseSideOffset 13 and extensionFactor 1 this gives 29 columns. Each row stores
        // arrayWidth + 3 = 32 values.
        this.arrayWidth = this.baseSideOffset * 2 * this.extensionFactor + 3;
        for (int i = 0; i < this.arrayLength; ++i)
        {
            rows[i] = new Array();
            for (int j = 0; j < this.arrayWidth + 2 + 1; ++j)
            {
                ((Array)rows[i])[j] = (float)0;
                // The first sideOffset rows copy the height of the first track point into every
                // column.
                if (i < this.sideOffset)
                {
                    ((Array)rows[i])[j] = this.innerArray[0].y;
                    continue;
                }
                // Middle rows hold the height of track point i - sideOffset, but only in columns
                // baseSideOffset to baseSideOffset + 2. The other columns stay 0 until smoothing.
                if (i < this.arrayLength - this.sideOffset - 2)
                {
                    if (j < this.baseSideOffset || this.baseSideOffset + 2 < j)
                    {
                        continue;
                    }
                    if (this.sideOffset > i)
                    {
                        continue;
                    }
                    ((Array)rows[i])[j] = this.innerArray[i - this.sideOffset].y;
                    continue;
                }
                ((Array)rows[i])[j] = this.innerArray[this.innerArray.Length - 1].y;
            }
        }
        this.mountainData = rows;
        return;
    }

    /// <summary>
    /// Chooses the side-shaping method. Both methods rewrite every column outside the track
    /// columns, as well as the start and end rows.
    /// </summary>
    public virtual void SmoothCurve()
    {
        if (this.extensionFactor != 1)
        {
            this.SmoothMore();
        }
        else
        {
            this.SmoothSingle();
        }
        return;
    }

    /// <summary>
    /// Fills the far right columns with fractal noise, then bends parabolas that link the track to
    /// a low left edge, to the noise on the right, and down at both ends.
    /// </summary>
    public virtual void SmoothMore()
    {
        float heightDiff = 0;
        float curveFactor = 0;
        // First column of pure noise, 2 * baseSideOffset + 3. The right-side parabola ends exactly
        // here.
        float noiseStart = (float)(2 * this.baseSideOffset + 3);
        for (int i = 0; i < this.arrayLength; ++i)
        {
            for (int j = (int)noiseStart; j < this.arrayWidth + 3; ++j)
            {
                ((Array)this.mountainData[i])[j] = -300 + 100 * this.fractal.HybridMultifractal(i * this.scaleX + Time.time, j * this.scaleY + Time.time, this.offset);
            }
        }
        for (int k = this.sideDownOffset; k < this.arrayLength - this.sideDownOffset; ++k)
        {
            for (int l = 0; l < noiseStart; ++l)
            {
                if (l < this.baseSideOffset)
                {
                    // The left parabola falls from the track height by that height plus
                    // maxLineHeight plus heightOffset. Example: track 10, maxLineHeight 50,
                    // heightOffset 0 and baseSideOffset 13 give a factor of -60 / 169. Column 0
                    // then gets 10 - 0.355 * 12.75² ≈ -47.7.
                    heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                    curveFactor = -heightDiff / Mathf.Pow(this.baseSideOffset, 2);
                    ((Array)this.mountainData[k])[l] = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(this.baseSideOffset - l - 0.25000f, 2);
                    continue;
                }
                // The three track columns keep their heights.
                if (l <= this.baseSideOffset + 2)
                {
                    continue;
                }
                // The right parabola starts at the track height in column baseSideOffset + 2. Its
                // curve factor uses (baseSideOffset + 1)², so it would reach the noise height
                // exactly at noiseStart.
                heightDiff = -UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + UnityBuiltins.parseFloat(((Array)this.mountainData[k])[(int)noiseStart].ToString());
                curveFactor = heightDiff / Mathf.Pow(this.baseSideOffset + 1, 2);
                ((Array)this.mountainData[k])[l] = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(l - this.baseSideOffset - 2, 2);
            }
        }
        // Start cap: each column falls from its height in row sideDownOffset to -(maxLineHeight +
        // heightOffset) in row 0, because (sideDownOffset - 0)² cancels the divisor.
        for (int i2 = 0; i2 < this.arrayWidth + 2 + 1; ++i2)
        {
            for (int j2 = 0; j2 < this.sideDownOffset; ++j2)
            {
                heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[this.sideDownOffset])[i2].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                curveFactor = -heightDiff / Mathf.Pow(this.sideDownOffset, 2);
                ((Array)this.mountainData[j2])[i2] = UnityBuiltins.parseFloat(((Array)this.mountainData[this.sideDownOffset])[i2].ToString()) + curveFactor * Mathf.Pow(this.sideDownOffset - j2, 2);
            }
        }
        // End cap, mirroring the start cap. It falls from row arrayLength - sideDownOffset - 1
        // toward the last row.
        for (int k2 = 0; k2 < this.arrayWidth + 2 + 1; ++k2)
        {
            for (int l2 = this.arrayLength - this.sideDownOffset; l2 < this.arrayLength; ++l2)
            {
                heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[this.arrayLength - this.sideDownOffset - 1])[k2].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                curveFactor = -heightDiff / Mathf.Pow(this.sideDownOffset, 2);
                ((Array)this.mountainData[l2])[k2] = UnityBuiltins.parseFloat(((Array)this.mountainData[this.arrayLength - this.sideDownOffset - 1])[k2].ToString()) + curveFactor * Mathf.Pow(l2 - this.arrayLength + this.sideDownOffset, 2);
            }
        }
        return;
    }

    /// <summary>
    /// Shapes the sides when extensionFactor is 1. It uses one noise sample per row, smoothed along
    /// the track, rather than a noise field over the right side.
    /// </summary>
    public virtual void SmoothSingle()
    {
        float heightDiff = 0;
        float curveFactor = 0;
        float[] noiseHeights = new float[this.arrayLength];
        float[] smoothedHeights = new float[this.arrayLength];
        for (int i = 0; i < this.arrayLength; ++i)
        {
            // The track height is subtracted here. On the right side, where the parabola term
            // reaches 1, the height becomes maxLineHeight / 4 + 100 * noise whatever the track
            // height is.
            noiseHeights[i] = GUISettingss.maxLineHeight * 0.25000f - UnityBuiltins.parseFloat(((Array)this.mountainData[i])[this.baseSideOffset].ToString()) + 100 * this.fractal.HybridMultifractal(i * this.scaleX + Time.time, this.baseSideOffset * this.scaleX + Time.time, this.offset);
        }
        float average = 0;
        for (int j = 0; j < this.arrayLength; ++j)
        {
            // Three values at each end are kept as they are. The rest are averaged over seven
            // neighbours, j - 3 to j + 3, so the loop never reads outside the array.
            if (j < 3 || this.arrayLength - 3 <= j)
            {
                average = noiseHeights[j];
            }
            else
            {
                average = 0;
                int n = j - 3;
                while (n <= j + 3)
                {
                    average = average + noiseHeights[n];
                    n++;
                }
                average = average / 7;
            }
            smoothedHeights[j] = average;
        }
        for (int k = this.sideDownOffset; k < this.arrayLength - this.sideDownOffset; ++k)
        {
            for (int l = 0; l < this.arrayWidth + 3; ++l)
            {
                if (l < this.baseSideOffset)
                {
                    heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                    curveFactor = -heightDiff / Mathf.Pow(this.baseSideOffset, 2);
                    ((Array)this.mountainData[k])[l] = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(this.baseSideOffset - l - 0.25000f, 2);
                    continue;
                }
                if (l <= this.baseSideOffset + 2)
                {
                    continue;
                }
                // Right-side parabola scaled by the smoothed offset. At column 2 * baseSideOffset
                // + 2, (l - b - 2)² / b² is 1, so track + offset is reached there. The last
                // columns go slightly higher.
                heightDiff = smoothedHeights[k];
                curveFactor = heightDiff / Mathf.Pow(this.baseSideOffset, 2);
                ((Array)this.mountainData[k])[l] = UnityBuiltins.parseFloat(((Array)this.mountainData[k])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(l - this.baseSideOffset - 2, 2);
            }
        }
        for (int i2 = 0; i2 < this.arrayWidth + 2 + 1; ++i2)
        {
            for (int j2 = 0; j2 < this.sideDownOffset; ++j2)
            {
                // In the start cap, the left and track columns fall away as in SmoothMore. Right
                // columns use that row's own smoothed offset from its flat start-row height.
                if (i2 <= this.baseSideOffset + 2)
                {
                    heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[this.sideDownOffset])[i2].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                    curveFactor = -heightDiff / Mathf.Pow(this.sideDownOffset, 2);
                    ((Array)this.mountainData[j2])[i2] = UnityBuiltins.parseFloat(((Array)this.mountainData[this.sideDownOffset])[i2].ToString()) + curveFactor * Mathf.Pow(this.sideDownOffset - j2, 2);
                    continue;
                }
                heightDiff = smoothedHeights[j2];
                curveFactor = heightDiff / Mathf.Pow(this.baseSideOffset, 2);
                ((Array)this.mountainData[j2])[i2] = UnityBuiltins.parseFloat(((Array)this.mountainData[j2])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(i2 - this.baseSideOffset - 2, 2);
            }
        }
        for (int i3 = 0; i3 < this.arrayWidth + 2 + 1; ++i3)
        {
            for (int j3 = this.arrayLength - this.sideDownOffset; j3 < this.arrayLength; ++j3)
            {
                // End cap with the same split: left and track columns fall, and right columns
                // follow the per-row smoothed offset.
                if (i3 <= this.baseSideOffset + 2)
                {
                    heightDiff = UnityBuiltins.parseFloat(((Array)this.mountainData[this.arrayLength - this.sideDownOffset - 1])[i3].ToString()) + GUISettingss.maxLineHeight + this.heightOffset;
                    curveFactor = -heightDiff / Mathf.Pow(this.sideDownOffset, 2);
                    ((Array)this.mountainData[j3])[i3] = UnityBuiltins.parseFloat(((Array)this.mountainData[this.arrayLength - this.sideDownOffset - 1])[i3].ToString()) + curveFactor * Mathf.Pow(j3 - this.arrayLength + this.sideDownOffset, 2);
                    continue;
                }
                heightDiff = smoothedHeights[j3];
                curveFactor = heightDiff / Mathf.Pow(this.baseSideOffset, 2);
                ((Array)this.mountainData[j3])[i3] = UnityBuiltins.parseFloat(((Array)this.mountainData[j3])[this.baseSideOffset].ToString()) + curveFactor * Mathf.Pow(i3 - this.baseSideOffset - 2, 2);
            }
        }
        return;
    }

    /// <summary>
    /// Turns the height grid into the visible mesh, marks which right-side points can be planted,
    /// and then builds the skirt and the decorations.
    /// </summary>
    public virtual void GenerateMesh()
    {
        Mesh mesh = ((MeshFilter)((Component)this).GetComponent("MeshFilter")).mesh;
        this.myMeshVertices = new Vector3[this.arrayLength * (this.arrayWidth + 2 + 1)];
        int[] triangles = new int[(this.arrayLength - 1) * (this.arrayWidth + 2 + 1 - 1) * 6];
        Vector2[] uvs = new Vector2[this.arrayLength * (this.arrayWidth + 2 + 1)];
        // Uses the gap between the first two smoothed points as the spacing for every row. startX
        // then extends sideOffset steps before the first point.
        float stepX = this.innerArray[1].x - this.innerArray[0].x;
        float lineWidth = GUISettingss.lineWidth * this.mountainWidthFactor * (1.000000f / (this.lineSmoothFactor + 1.000000f));
        float startX = this.innerArray[0].x - stepX * this.sideOffset;
        float startZ = -this.mountainWidthFactor * GUISettingss.lineWidth * this.origBaseOffset;
        float slopeBack = 0;
        float slopeForward = 0;
        float slopeLeft = 0;
        float slopeRight = 0;
        // One flag for each row from sideDownOffset to arrayLength - sideDownOffset - 1, and for
        // each column from baseSideOffset + 6 to arrayWidth - 2.
        this.canPlant = new bool[(this.arrayLength - 2 * this.sideDownOffset) * (this.arrayWidth - this.baseSideOffset - 7)];
        float plantRows = this.arrayLength - 2 * this.sideDownOffset;
        for (int i = 0; i < this.arrayLength; ++i)
        {
            for (int j = 0; j < this.arrayWidth + 2 + 1; ++j)
            {
                // Right-side columns step by lineWidth, which is scaled by mountainWidthFactor.
                // Example: original baseSideOffset 5, lineSmoothFactor 2 and factor 1 give b = 13
                // and origBaseOffset 6. Column 16 then sits at z = (-6 + 24 / 3) * lineWidth = 2 *
                // lineWidth, just past the track.
                if (this.baseSideOffset + 2 < j)
                {
                    this.myMeshVertices[j * this.arrayLength + i] = new Vector3(startX + i * stepX, UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString()), startZ + (j + this.baseSideOffset - this.origBaseOffset + 1) * lineWidth);
                    if (this.baseSideOffset + 6 <= j && j < this.arrayWidth - 1 && this.sideDownOffset <= i && i < this.arrayLength - this.sideDownOffset)
                    {
                        // Steepness is the largest absolute height difference to the four
                        // neighbours, divided by the step in that direction. Points strictly below
                        // maxSlope are marked plantable.
                        slopeBack = Mathf.Abs((UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString()) - UnityBuiltins.parseFloat(((Array)this.mountainData[i - 1])[j].ToString())) / stepX);
                        slopeForward = Mathf.Abs((UnityBuiltins.parseFloat(((Array)this.mountainData[i + 1])[j].ToString()) - UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString())) / stepX);
                        slopeLeft = Mathf.Abs((UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString()) - UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j - 1].ToString())) / lineWidth);
                        slopeRight = Mathf.Abs((UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j + 1].ToString()) - UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString())) / lineWidth);
                        slopeBack = Mathf.Max(Mathf.Max(Mathf.Max(slopeBack, slopeForward), slopeLeft), slopeRight);
                        this.canPlant[(int)((j - this.baseSideOffset - 6) * plantRows + (i - this.sideDownOffset))] = slopeBack < this.maxSlope;
                    }
                    continue;
                }
                // Left columns step by GUISettingss.lineWidth / (lineSmoothFactor + 1). With the
                // numbers above, column 12 sits at z = -6 + 12 / 3 = -2 widths.
                if (j < this.baseSideOffset)
                {
                    this.myMeshVertices[j * this.arrayLength + i] = new Vector3(startX + i * stepX, UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString()), startZ / this.mountainWidthFactor + j * GUISettingss.lineWidth * (1.000000f / (this.lineSmoothFactor + 1.000000f)));
                    continue;
                }
                // Track columns step by a whole line width. Column b lands at z = -lineWidth, b +
                // 1 at 0 and b + 2 at +lineWidth, so the track is centred on z = 0.
                this.myMeshVertices[j * this.arrayLength + i] = new Vector3(startX + i * stepX, UnityBuiltins.parseFloat(((Array)this.mountainData[i])[j].ToString()), startZ / this.mountainWidthFactor + (j - this.baseSideOffset + this.origBaseOffset - 1) * GUISettingss.lineWidth);
            }
        }
        int triIndex = 0;
        for (int k = 0; k < this.arrayLength - 1; ++k)
        {
            for (int l = 0; l < this.arrayWidth + 2 + 1 - 1; ++l)
            {
                // Two triangles per grid cell, using the column-major vertex layout.
                triangles[triIndex++] = l * this.arrayLength + k;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k;
                triangles[triIndex++] = l * this.arrayLength + k + 1;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k + 1;
                triangles[triIndex++] = l * this.arrayLength + k + 1;
            }
        }
        // UVs stretch once over the whole grid, from 0 to 1 in each direction.
        float uStep = 1.000000f / (this.arrayLength - 1);
        float vStep = 1.000000f / (this.arrayWidth + 2 + 1 - 1);
        for (int m = 0; m < this.arrayLength; ++m)
        {
            for (int n = 0; n < this.arrayWidth + 2 + 1; ++n)
            {
                uvs[n * this.arrayLength + m] = new Vector2(m * uStep, n * vStep);
            }
        }
        mesh.vertices = this.myMeshVertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        ((Renderer)((Component)this).renderer).material = this.MeshMaterial;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
        // Run after the vertices are set, because the skirt and the decorations read
        // myMeshVertices, and the decorations also read canPlant.
        this.GenerateCollider2();
        if (!GUISettingss.fastRender)
        {
            this.GenerateDecorations();
        }
        return;
    }

    /// <summary>
    /// Scatters randomly chosen decoration prefabs on a coarse random grid over the plantable
    /// right-side region, and records them in plantsArr so DeactivateTerrain can remove them.
    /// </summary>
    public virtual void GenerateDecorations()
    {
        Transform parent = ((Component)this).transform;
        Transform plant = null;
        int row = 0;
        int column = 0;
        int decorIndex = 0;
        int plantIndex = 0;
        // Integer Random.Range excludes its upper bound: 6 to 12 rows and 2 to 4 columns.
        int rowCount = Random.Range(6, 13);
        int columnCount = Random.Range(2, 5);
        int rowStep = (this.arrayLength - 2 * this.sideDownOffset) / rowCount;
        int columnStep = (this.arrayWidth - 7 - this.baseSideOffset) / columnCount;
        float plantRows = this.arrayLength - 2 * this.sideDownOffset;
        for (int i = this.sideDownOffset; i < this.arrayLength - this.sideDownOffset; i += rowStep)
        {
            for (int j = this.baseSideOffset + 6; j < this.arrayWidth - 1; j += columnStep)
            {
                decorIndex = Random.Range(0, this.decorations.Length);
                // Random.Range(1, 10) yields 1 to 9. A decoration with chances 5 passes for the
                // draws 1 to 4.
                if (Random.Range(1, 10) < this.decorations[decorIndex].chances)
                {
                    // Moves the row by up to offsetSpaces either way. Near the start it only moves
                    // forward. Odd columns get an extra shift of offsetSpaces / 3.
                    row = i + Random.Range((i - this.decorations[decorIndex].offsetSpaces <= 0) ? 0 : -this.decorations[decorIndex].offsetSpaces, this.decorations[decorIndex].offsetSpaces) + ((j % 2 == 0) ? 0 : (this.decorations[decorIndex].offsetSpaces / 3));
                    column = j;
                    plantIndex = (int)((column - this.baseSideOffset - 6) * plantRows + (row - this.sideDownOffset));
                    // The index check keeps the moved row inside the flag array. Index 0 is also
                    // excluded by the strict comparison.
                    if (0 < plantIndex && plantIndex < ((System.Array)this.canPlant).Length && this.canPlant[plantIndex])
                    {
                        plant = (Transform)Object.Instantiate(this.decorations[decorIndex].decorTransform);
                        plant.parent = parent;
                        plant.localPosition = this.myMeshVertices[column * this.arrayLength + row];
                        // Random uniform scale between 30 and 50, and a random whole-degree turn
                        // around the vertical axis.
                        plant.localScale = Vector3.one * Random.Range(30.000000f, 50.000000f);
                        plant.localRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
                        this.plantsArr.Add(plant);
                    }
                }
            }
        }
        this.canPlant = null;
        plant = null;
        parent = null;
        return;
    }

    /// <summary>
    /// Copies the three track columns of the terrain mesh into a separate strip mesh on the
    /// "Collider" child. The strip leaves out myColliderOffset rows at each end.
    /// </summary>
    public virtual void GenerateTrack()
    {
        int trackLength = this.arrayLength - this.myColliderOffset * 2;
        Mesh mesh = ((MeshFilter)this.myTrackObj.GetComponent("MeshFilter")).mesh;
        Vector3[] vertices = new Vector3[trackLength * 3];
        int[] triangles = new int[(trackLength - 1) * 2 * 6];
        Vector2[] uvs = new Vector2[trackLength * 3];
        for (int i = this.myColliderOffset; i < this.arrayLength - this.myColliderOffset; ++i)
        {
            for (int j = this.baseSideOffset; j < this.baseSideOffset + 3; ++j)
            {
                // Reindexes column by column with trackLength, so the strip's first row becomes
                // index 0.
                vertices[(j - this.baseSideOffset) * trackLength + i - this.myColliderOffset] = this.myMeshVertices[j * this.arrayLength + i];
            }
        }
        int triIndex = 0;
        for (int k = this.myColliderOffset; k < this.arrayLength - this.myColliderOffset - 1; ++k)
        {
            for (int l = this.baseSideOffset; l < this.baseSideOffset + 3 - 1; ++l)
            {
                triangles[triIndex++] = (l - this.baseSideOffset) * trackLength + k - this.myColliderOffset;
                triangles[triIndex++] = (l - this.baseSideOffset + 1) * trackLength + k - this.myColliderOffset;
                triangles[triIndex++] = (l - this.baseSideOffset) * trackLength + k + 1 - this.myColliderOffset;
                triangles[triIndex++] = (l - this.baseSideOffset + 1) * trackLength + k - this.myColliderOffset;
                triangles[triIndex++] = (l - this.baseSideOffset + 1) * trackLength + k + 1 - this.myColliderOffset;
                triangles[triIndex++] = (l - this.baseSideOffset) * trackLength + k + 1 - this.myColliderOffset;
            }
        }
        float uStep = 1.000000f / (trackLength - 1);
        // V coordinates 0, 0.5 and 1 across the three track columns.
        float vStep = 0.50000f;
        for (int m = this.myColliderOffset; m < this.arrayLength - this.myColliderOffset; ++m)
        {
            for (int n = this.baseSideOffset; n < this.baseSideOffset + 3; ++n)
            {
                uvs[(n - this.baseSideOffset) * trackLength + m - this.myColliderOffset] = new Vector2((m - this.myColliderOffset) * uStep, (n - this.baseSideOffset) * vStep);
            }
        }
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return;
    }

    /// <summary>
    /// Builds a chain of box colliders along the track's left edge, column baseSideOffset. Each box
    /// spans one pair of consecutive vertices, and all of them go under a new container.
    /// </summary>
    public virtual void GenerateCollider()
    {
        Vector3 start = default(Vector3);
        Vector3 end = default(Vector3);
        Vector3 segment = default(Vector3);
        float angle = default(float);
        float length = default(float);
        this.myColliderObj = new GameObject("ColliderContainer").transform;
        // The container is parented to this object's parent and placed at the world origin, not
        // under the terrain itself.
        this.myColliderObj.parent = ((Component)this).transform.parent;
        this.myColliderObj.position = Vector3.zero;
        // Starts one row before myColliderOffset and ends one row after, so the colliders reach
        // slightly beyond the track mesh.
        for (int i = this.myColliderOffset - 1; i < this.arrayLength - this.myColliderOffset + 1; ++i)
        {
            start = this.myMeshVertices[this.baseSideOffset * this.arrayLength + i];
            end = this.myMeshVertices[this.baseSideOffset * this.arrayLength + i + 1];
            segment = end - start;
            // The length is taken before z is overwritten, so it covers only the x/y distance and
            // the z value of the pair.
            length = segment.magnitude;
            // With z set to 200, the midpoint below sits 100 units deeper in z than the edge
            // vertex.
            segment.z = 200.000000f;
            // The factor converts radians to degrees, so each box is rolled around z to follow the
            // slope of its segment.
            angle = 57.29578f * Mathf.Atan2(segment.y, segment.x);
            segment = start + segment * 0.50000f;
            this.intCubeCol = (GameObject)Object.Instantiate(this.cubeCol, segment, Quaternion.Euler(0, 0, angle));
            ((Collider)((BoxCollider)this.intCubeCol.GetComponent("BoxCollider"))).material = this.physMaterial;
            // Moves each box 12.5 units down along its own up axis after the rotation, so it lies
            // below the track line.
            this.intCubeCol.transform.position = this.intCubeCol.transform.position - this.intCubeCol.transform.up * 12.50000f;
            this.intCubeCol.transform.parent = ((Component)this.myColliderObj).transform;
            Vector3 localScale = this.intCubeCol.transform.localScale;
            // Stretches the box along its local x to the length of its segment.
            localScale.x = length;
            this.intCubeCol.transform.localScale = localScale;
        }
        return;
    }

    /// <summary>
    /// Builds a vertical curtain mesh under the track's left edge. Its top follows the edge
    /// vertices and its bottom is fixed at y = -3000.
    /// </summary>
    public virtual void GenerateCollider2()
    {
        this.collider2 = new GameObject();
        this.collider2.transform.parent = ((Component)this).transform;
        this.collider2.transform.localPosition = Vector3.zero;
        Mesh mesh = new Mesh();
        Vector3[] vertices = new Vector3[this.arrayLength * 2];
        int[] triangles = new int[(this.arrayLength - 1) * 1 * 6];
        Vector2[] uvs = new Vector2[this.arrayLength * 2];
        for (int i = 0; i < this.arrayLength; ++i)
        {
            for (int j = 0; j < 2; ++j)
            {
                if (j == 0)
                {
                    // Only the x of column 0 is kept, and every column shares the same row x. The
                    // z and height are then replaced.
                    vertices[i] = this.myMeshVertices[i];
                    vertices[i].z = this.myMeshVertices[this.baseSideOffset * this.arrayLength + i].z;
                    vertices[i].y = -3000;
                    continue;
                }
                // The top row is the track's left-edge vertex itself.
                vertices[this.arrayLength + i] = this.myMeshVertices[this.baseSideOffset * this.arrayLength + i];
            }
        }
        int triIndex = 0;
        for (int k = 0; k < this.arrayLength - 1; ++k)
        {
            for (int l = 0; l < 1; ++l)
            {
                triangles[triIndex++] = l * this.arrayLength + k;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k;
                triangles[triIndex++] = l * this.arrayLength + k + 1;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k;
                triangles[triIndex++] = (l + 1) * this.arrayLength + k + 1;
                triangles[triIndex++] = l * this.arrayLength + k + 1;
            }
        }
        float uStep = 1.000000f / (this.arrayLength - 1);
        float vStep = 1.000000f;
        for (int m = 0; m < this.arrayLength; ++m)
        {
            for (int n = 0; n < 2; ++n)
            {
                uvs[n * this.arrayLength + m] = new Vector2(m * uStep, n * vStep);
            }
        }
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        ((MeshFilter)this.collider2.AddComponent("MeshFilter")).mesh = mesh;
        MeshRenderer meshRenderer = (MeshRenderer)this.collider2.AddComponent("MeshRenderer");
        ((Renderer)meshRenderer).material = this.MeshMaterial;
        ((Renderer)meshRenderer).castShadows = false;
        ((Renderer)meshRenderer).receiveShadows = false;
        return;
    }

    public virtual void Main()
    {
        return;
    }
}
