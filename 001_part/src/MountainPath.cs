/// <summary>
/// Builds a procedural mountain terrain around the current track line. The smoothed track points
/// become the three middle columns of a height grid. The sides and both ends are then shaped with
/// slopes, fractal noise and random jitter, and the grid becomes the terrain mesh. The same vertex
/// array feeds a separate track strip mesh on the child named Collider, a chain of box colliders
/// along one track edge, a vertical sheet beneath that edge, randomly placed decorations and a
/// track mask texture. Init must run before ActivateTerrain, which runs these steps in a fixed
/// order. DeactivateTerrain destroys what ActivateTerrain created and restores the sideOffset that
/// Create2DArray widens, or calls Init when nothing is active.
/// </summary>
[System.Serializable()]
public class MountainPath : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once per track segment by GenerateCollider; it must carry a BoxCollider, since
    /// that component's material is set there.
    /// </summary>
    public UnityEngine.GameObject cubeCol;
    /// <summary>
    /// Choices for GenerateDecorations; each entry supplies a prefab, a placement chance and a
    /// random spread in rows.
    /// </summary>
    public Decor[] decorations;
    /// <summary>
    /// Number of grid columns left of the track; the grid is 2*baseSideOffset+3 columns wide, so
    /// the three track columns start at this index.
    /// </summary>
    public int baseSideOffset;
    /// <summary>
    /// Rows of run-up before and after the track; Create2DArray widens it in place and
    /// DeactivateTerrain puts back the value saved in origVal.
    /// </summary>
    public int sideOffset;
    /// <summary>
    /// Passed to the track smoother and also used to widen sideOffset by the same factor.
    /// </summary>
    public int lineSmoothFactor;
    /// <summary>
    /// Range of the random jitter, scaled by 100 for heights and by 50 or 80 for vertex positions.
    /// </summary>
    public float noiseAmplitude;
    /// <summary>
    /// Added to the height the right-hand slope climbs to at the far edge of the grid.
    /// </summary>
    public float height;
    /// <summary>
    /// Extra depth below the negative maxLineHeight that the left slope and the falloff at both
    /// ends sink to.
    /// </summary>
    public float downHeight;
    public UnityEngine.Material MeshMaterial;
    public UnityEngine.PhysicMaterial physMaterial;
    private UnityEngine.GameObject collider2;
    /// <summary>
    /// Containers of spawned decorations, kept so DeactivateTerrain can destroy them.
    /// </summary>
    private UnityScript.Lang.Array plantsArr;
    /// <summary>
    /// Smoothed track points, needed only while ActivateTerrain runs and released at its end.
    /// </summary>
    private UnityEngine.Vector3[] innerArray;
    private float origVal;
    private UnityEngine.GameObject intCubeCol;
    /// <summary>
    /// Jagged grid of boxed heights: one row per step along the track, each with arrayWidth+3
    /// entries.
    /// </summary>
    private UnityScript.Lang.Array mountainData;
    private bool isActive;
    private int arrayLength;
    private int arrayWidth;
    private int sideDownOffset;
    private Perlin perlin;
    private FractalNoise fractal;
    public float lacunarity;
    public float h;
    public float octaves;
    public float offset;
    public float scale;
    private UnityEngine.GameObject myTrackObj;
    private UnityEngine.Transform myColliderObj;
    private int myColliderOffset;
    /// <summary>
    /// Terrain vertices stored column by column: row r of column c is at c*arrayLength+r. Later
    /// steps read the track columns from here, so it outlives ActivateTerrain.
    /// </summary>
    private UnityEngine.Vector3[] myMeshVertices;
    private UnityEngine.Texture2D blendTexture;
    private UnityEngine.Texture2D trackTexture;
    private bool hasChanged;
    private bool isLoaded;
    public MountainPath() : 
            base()
    {
        // Defaults for the fractal used by AddNoise: h, lacunarity and octaves go to FractalNoise,
        // while offset and scale shape each sample.
        lacunarity = 6.18f;
        h = 0.69f;
        octaves = 8.379f;
        offset = 0.75f;
        scale = 0.09f;
    }
    public virtual void Init()
    {
        // Saved before Create2DArray widens sideOffset, so DeactivateTerrain can restore it.
        origVal = sideOffset;
        plantsArr = new UnityScript.Lang.Array();
        myTrackObj = ((UnityEngine.GameObject)((UnityEngine.Transform)transform.Find("Collider")).gameObject);
        if (!((UnityEngine.MeshFilter)myTrackObj.GetComponent(typeof(UnityEngine.MeshFilter))))
        {
            myTrackObj.AddComponent(typeof(UnityEngine.MeshFilter));
        }
        if (!((UnityEngine.MeshFilter)((UnityEngine.GameObject)gameObject).GetComponent(typeof(UnityEngine.MeshFilter))))
        {
            ((UnityEngine.GameObject)gameObject).AddComponent(typeof(UnityEngine.MeshFilter));
        }
        if (!((UnityEngine.MeshRenderer)((UnityEngine.GameObject)gameObject).GetComponent(typeof(UnityEngine.MeshRenderer))))
        {
            ((UnityEngine.GameObject)gameObject).AddComponent("MeshRenderer");
        }
        // Both offsets are taken from sideOffset before any widening. For example, sideOffset 30
        // gives a 20-row falloff band and a 10-row inset for the track strip and colliders.
        sideDownOffset = sideOffset - 10;
        myColliderOffset = sideOffset - 20;
    }
    public virtual void ActivateTerrain()
    {
        // Textures from an earlier run are freed before new ones are made.
        if (((bool)((UnityEngine.Object)blendTexture)))
        {
            UnityEngine.Object.Destroy(blendTexture);
        }
        if (((bool)((UnityEngine.Object)trackTexture)))
        {
            UnityEngine.Object.Destroy(trackTexture);
        }
        // Fresh noise objects are made each time; CreateFirstBlendmap replaces these fields with
        // differently tuned ones, so they are rebuilt here before AddNoise samples them.
        perlin = new Perlin();
        fractal = new FractalNoise(h, lacunarity, octaves, perlin);
        isActive = true;
        // Order matters: the grid must exist before noise is added. GenerateMesh fills
        // myMeshVertices, which GenerateTrack and GenerateCollider read. GenerateMesh also needs
        // innerArray for its x spacing, so innerArray is released only at the end.
        Create2DArray();
        AddNoise();
        GenerateMesh();
        GenerateTrack();
        GenerateCollider();
        CreateTrackmap();
        innerArray = null;
    }
    public virtual void DeactivateTerrain()
    {
        if (isActive)
        {
            // Meshes are cleared rather than destroyed, so the next ActivateTerrain reuses the
            // same MeshFilters.
            isActive = false;
            ((UnityEngine.Mesh)((UnityEngine.MeshFilter)((UnityEngine.GameObject)gameObject).GetComponent(typeof(UnityEngine.MeshFilter))).mesh).Clear();
            ((UnityEngine.Mesh)((UnityEngine.MeshFilter)myTrackObj.GetComponent(typeof(UnityEngine.MeshFilter))).mesh).Clear();
            UnityEngine.Object.Destroy(blendTexture);
            UnityEngine.Object.Destroy(trackTexture);
            UnityEngine.Object.Destroy(((UnityEngine.Transform)myColliderObj).gameObject);
            // Undoes the widening from Create2DArray; otherwise the next activation would widen
            // the already widened value again.
            if (hasChanged)
            {
                sideOffset = ((int)(origVal));
            }
            hasChanged = false;
            UnityEngine.Transform plant;
            // Each entry is a decoration container; destroying its GameObject removes the
            // decoration inside it too.
            System.Collections.IEnumerator plantIterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(plantsArr);
            while (plantIterator.MoveNext())
            {
                object plantItem = plantIterator.Current;
                if (!((plantItem is UnityEngine.Transform)))
                {
                    plantItem = Boo.Lang.Runtime.RuntimeServices.Coerce(plantItem, typeof(UnityEngine.Transform));
                }
                plant = ((UnityEngine.Transform)(plantItem));
                UnityEngine.Object.Destroy(((UnityEngine.Transform)plant).gameObject);
                UnityScript.Lang.UnityRuntimeServices.Update(plantIterator, plant);
            }
            ((System.Collections.CollectionBase)(plantsArr)).Clear();
            UnityEngine.Object.Destroy(collider2);
        }
        else
        {
            // With nothing active, this only prepares the components and offsets again.
            Init();
        }
    }
    public virtual void Create2DArray()
    {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        // Scales the run-up to match the denser smoothed track: sideOffset 30 with
        // lineSmoothFactor 2 gives 30 + 29*2 = 88 rows.
        sideOffset = ((int)((sideOffset + ((sideOffset - 1) * lineSmoothFactor))));
        hasChanged = true;
        innerArray = ((UnityEngine.Vector3[])(Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor)));
        // Track rows sit between sideOffset run-up rows on each side; 200 smoothed points with
        // sideOffset 88 give 376 rows.
        arrayLength = innerArray.Length + (sideOffset * 2);
        // For example, baseSideOffset 10 gives 23 columns. Each row gets 3 more (26 in all), which
        // AddNoise fills as a ridge beyond the right edge.
        arrayWidth = (baseSideOffset * 2) + 3;
        int i = 0;
        int j = 0;
        for (i = 0; i < arrayLength; i++)
        {
            array[i] = new UnityScript.Lang.Array();
            for (j = 0; j < (arrayWidth + 2 + 1); j++)
            {
                ((UnityScript.Lang.Array)array[i])[j] = 0f;
                // Start run-up rows take the first track height across the whole row, and end rows
                // take the last. The end band starts two rows early, so the row of the
                // second-to-last track point also takes the last height.
                if (i < sideOffset)
                {
                    ((UnityScript.Lang.Array)array[i])[j] = innerArray[0].y;
                }
                else if (i >= (arrayLength - sideOffset - 2))
                {
                    ((UnityScript.Lang.Array)array[i])[j] = innerArray[(innerArray.Length - 1)].y;
                }
                else if (((j == baseSideOffset || j == (baseSideOffset + 1)) || j == (baseSideOffset + 2)))
                {
                    if (i >= sideOffset)
                    {
                        ((UnityScript.Lang.Array)array[i])[j] = innerArray[i - sideOffset].y;
                    }
                }
            }
        }
        mountainData = array;
    }
    public virtual void AddNoise()
    {
        // These locals hide the height and offset fields, which are read below as this.height and
        // this.offset.
        float height = 0;
        float offset = 0;
        float value = (arrayWidth - 7) * 0.5f;
        float downhillDepth = 2.5f;
        float cachedDownhill = -downhillDepth / (value * value);
        float lerpRes = 0;
        int i = 0;
        int j = 0;
        // Shapes the rows between the two falloff bands, each relative to its own track height in
        // column baseSideOffset. Cells hold boxed values, so every read converts through the
        // string form.
        for (i = sideDownOffset; i < arrayLength - sideDownOffset; i++)
        {
            for (j = 0; j < arrayWidth; j++)
            {
                if (j < baseSideOffset)
                {
                    // Left slope: a line from -maxLineHeight-downHeight at column 0 up to the
                    // track height at column baseSideOffset. With track height 100, maxLineHeight
                    // 50, downHeight 30 and baseSideOffset 10, the step is 18 per column, so
                    // column 5 lies at -80+90 = 10 before jitter.
                    height = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[baseSideOffset].ToString()) + GUISettingss.maxLineHeight + downHeight;
                    offset = height / baseSideOffset;
                    ((UnityScript.Lang.Array)mountainData[i])[j] = -GUISettingss.maxLineHeight - downHeight + (offset * j) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 100);
                }
                else if (j > (baseSideOffset + 2))
                {
                    // Right slope rises from the track height by height/baseSideOffset per column.
                    // Column arrayWidth-1 is baseSideOffset columns past the track, so it reaches
                    // maxLineHeight + this.height + 100 times the fractal sample. Adding Time.time
                    // shifts the fractal pattern with the moment of activation.
                    height = GUISettingss.maxLineHeight + this.height - UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[baseSideOffset].ToString()) + (100 * fractal.HybridMultifractal((i * scale) + UnityEngine.Time.time, (j * scale) + UnityEngine.Time.time, this.offset));
                    offset = height / baseSideOffset;
                    ((UnityScript.Lang.Array)mountainData[i])[j] = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[baseSideOffset].ToString()) + (offset * (j - baseSideOffset - 2)) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 100);
                }
            }
            height = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[(arrayWidth - 1)].ToString()) + GUISettingss.maxLineHeight + downHeight;
            offset = height / (baseSideOffset - 4);
            // The three extra columns repeat the last slope value with fresh jitter.
            for (j = arrayWidth; j < (arrayWidth + 2 + 1); j++)
            {
                ((UnityScript.Lang.Array)mountainData[i])[j] = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[(arrayWidth - 1)].ToString()) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 100);
            }
        }
        // Start falloff: each column drops along a parabola from its value in row sideDownOffset
        // to -maxLineHeight-downHeight at row 0. With a reference of 100, maxLineHeight 50,
        // downHeight 30 and sideDownOffset 20, lerpRes is -0.45, so row 10 gives 100-45 = 55 and
        // row 0 gives -80.
        for (j = 0; j < (arrayWidth + 2 + 1); j++)
        {
            for (i = 0; i < sideDownOffset; i++)
            {
                height = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[sideDownOffset])[j].ToString()) + GUISettingss.maxLineHeight + downHeight;
                lerpRes = -height / UnityEngine.Mathf.Pow(sideDownOffset, 2);
                ((UnityScript.Lang.Array)mountainData[i])[j] = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[sideDownOffset])[j].ToString()) + (lerpRes * UnityEngine.Mathf.Pow(sideDownOffset - i, 2)) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 100);
            }
        }
        // End falloff mirrors this from row arrayLength-sideDownOffset-1 and reaches the same
        // floor at the last row, where the distance equals sideDownOffset.
        for (j = 0; j < (arrayWidth + 2 + 1); j++)
        {
            for (i = arrayLength - sideDownOffset; i < arrayLength; i++)
            {
                height = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[arrayLength - sideDownOffset - 1])[j].ToString()) + GUISettingss.maxLineHeight + downHeight;
                lerpRes = -height / UnityEngine.Mathf.Pow(sideDownOffset, 2);
                ((UnityScript.Lang.Array)mountainData[i])[j] = UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[arrayLength - sideDownOffset - 1])[j].ToString()) + (lerpRes * UnityEngine.Mathf.Pow(i - arrayLength + sideDownOffset + 1, 2)) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 100);
            }
        }
    }
    public virtual void GenerateMesh()
    {
        UnityEngine.Mesh mesh = ((UnityEngine.Mesh)((UnityEngine.MeshFilter)((UnityEngine.GameObject)gameObject).GetComponent(typeof(UnityEngine.MeshFilter))).mesh);
        // One vertex per grid cell, laid out column by column.
        myMeshVertices = new UnityEngine.Vector3[arrayLength * (arrayWidth + 2 + 1)];
        // Six indices, two triangles, for each of the (arrayLength-1)*(arrayWidth+2) grid quads.
        int[] meshTriangles = new int[(arrayLength - 1) * ((arrayWidth + 2 + 1) - 1) * 6];
        UnityEngine.Vector2[] meshUV = new UnityEngine.Vector2[arrayLength * (arrayWidth + 2 + 1)];
        // The x step comes from the first two smoothed points and is used for every row. diffx
        // moves row 0 back sideOffset steps so that row sideOffset lands on the first track point.
        float deltaAddHEposition = innerArray[1].x - innerArray[0].x;
        float diffx = innerArray[0].x - (deltaAddHEposition * sideOffset);
        // Places column baseSideOffset at z = -lineWidth/2 and the next column at +lineWidth/2, so
        // the track straddles z = 0; lineWidth 10 with baseSideOffset 10 gives diffy -105.
        float diffy = GUISettingss.lineWidth * (-0.5f - baseSideOffset);
        int index = 0;
        int asd = 0;
        for (index = 0; index < arrayLength; index++)
        {
            for (asd = 0; asd < (arrayWidth + 2 + 1); asd++)
            {
                // Rows more than ten rows beyond either end of the track get random x jitter.
                // Closer rows keep exact x and get z jitter toward negative z instead.
                if (index < (sideOffset - 10) || index > (arrayLength - sideOffset + 9))
                {
                    myMeshVertices[(asd * arrayLength) + index] = new UnityEngine.Vector3((diffx + (index * deltaAddHEposition)) + (UnityEngine.Random.Range(-noiseAmplitude, noiseAmplitude) * 50), UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[index])[asd].ToString()), diffy + (asd * GUISettingss.lineWidth));
                }
                else if ((asd > baseSideOffset && asd <= (baseSideOffset + 1)) == false)
                {
                    myMeshVertices[(asd * arrayLength) + index] = new UnityEngine.Vector3(diffx + (index * deltaAddHEposition), UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[index])[asd].ToString()), (diffy + (asd * GUISettingss.lineWidth)) + (UnityEngine.Random.Range(-noiseAmplitude, 0f) * 80));
                }
                else
                {
                    myMeshVertices[(asd * arrayLength) + index] = new UnityEngine.Vector3(diffx + (index * deltaAddHEposition), UnityScript.Lang.UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[index])[asd].ToString()), (diffy + (asd * GUISettingss.lineWidth)));
                }
            }
        }
        int t = 0;
        int z = 0;
        int x = 0;
        for (z = 0; z < (arrayLength - 1); z++)
        {
            for (x = 0; x < ((arrayWidth + 2 + 1) - 1); x++)
            {
                // Splits the quad at row z and column x into two triangles over its four corner
                // vertices; both triangles share the same winding.
                meshTriangles[t++] = (x * arrayLength) + z;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z;
                meshTriangles[t++] = (x * arrayLength) + z + 1;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z + 1;
                meshTriangles[t++] = (x * arrayLength) + z + 1;
            }
        }
        // u runs from 0 to 1 along the track and v from 0 to 1 across the columns.
        float px = (1.0f) / (arrayLength - 1);
        float pz = (1.0f) / ((arrayWidth + 2 + 1) - 1);
        int i = 0;
        int j = 0;
        for (i = 0; i < arrayLength; i++)
        {
            for (j = 0; j < (arrayWidth + 2 + 1); j++)
            {
                meshUV[(j * arrayLength) + i] = new UnityEngine.Vector2(i * px, j * pz);
            }
        }
        mesh.vertices = myMeshVertices;
        mesh.triangles = meshTriangles;
        mesh.uv = meshUV;
        ((UnityEngine.Component)this).renderer.material = MeshMaterial;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
        // Both calls below read the finished myMeshVertices; decorations are skipped in fast
        // render mode.
        GenerateCollider2();
        if (!GUISettingss.fastRender)
        {
            GenerateDecorations();
        }
    }
    public virtual void GenerateDecorations()
    {
        UnityEngine.Transform myTransform = ((UnityEngine.Transform)transform);
        UnityEngine.Transform plant = null;
        UnityEngine.Transform plantContainer = null;
        UnityEngine.Transform plantContainerSide = null;
        int i = 0;
        int x = 0;
        int z = 0;
        int a = 0;
        int decorID = 0;
        UnityEngine.Vector3 dP = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 oP = UnityEngine.Vector3.zero;
        int oneSetOffset = UnityEngine.Random.Range(5, 11);
        int oneSetWidthOffset = UnityEngine.Random.Range(3, 5);
        // Row step between decoration sets: the rows between the falloff bands divided by 5 to 10.
        // For example, 376 rows with sideDownOffset 20 and a draw of 8 give 336/8 = 42.
        int offsetY = (arrayLength - 2 * sideDownOffset) / oneSetOffset;
        // Column step over the right slope from column baseSideOffset+3 onward: arrayWidth 23 with
        // baseSideOffset 10 gives 9/3 = 3 or 9/4 = 2.
        int offsetZ = (arrayWidth - baseSideOffset - 4) / oneSetWidthOffset;
        float rot = 0;
        bool decorSwitchSide = false;
        for (i = sideDownOffset + 1; i < arrayLength - sideDownOffset - 1; i += offsetY)
        {
            for (x = baseSideOffset + 3; x < arrayWidth - 1; x += offsetZ)
            {
                decorID = UnityEngine.Random.Range(0, decorations.Length);
                // Range(1,10) yields 1 to 9, so an entry with chances 5 is placed on rolls 1 to 4,
                // four times in nine.
                if (UnityEngine.Random.Range(1, 10) >= decorations[decorID].chances)
                {
                    continue;
                }
                // Adds a random row offset within offsetSpaces either way, or only forward near
                // row 0. Every other placed decoration moves half a step further, so sets
                // alternate.
                z = i + UnityEngine.Random.Range(((i - decorations[decorID].offsetSpaces) <= 0 ? 0 : -decorations[decorID].offsetSpaces), decorations[decorID].offsetSpaces) + (decorSwitchSide ? (offsetY / 2) : 0);
                a = x;
                dP = myMeshVertices[(a * arrayLength) + z - 1] - myMeshVertices[(a * arrayLength) + z];
                oP = myMeshVertices[((a - 1) * arrayLength) + z] - myMeshVertices[(a * arrayLength) + z];
                plantContainer = new UnityEngine.GameObject("Decoration").transform;
                plantContainer.parent = myTransform;
                plant = ((UnityEngine.Transform)((UnityEngine.Transform)(UnityEngine.Object.Instantiate(decorations[decorID].decorTransform))));
                plant.parent = plantContainer;
                plant.localPosition = UnityEngine.Vector3.zero;
                // Placed 20 to 50 percent of the way toward the previous row's vertex; positions
                // are local to this object, like the mesh.
                plantContainer.localPosition = (myMeshVertices[(a * arrayLength) + z] + (dP * UnityEngine.Random.Range(0.2f, 0.5f)));
                plantContainer.localScale = (UnityEngine.Vector3.one * UnityEngine.Random.Range(30f, 60f));
                rot = ((float)((float)(57.29578f) * UnityEngine.Mathf.Atan(dP.x / dP.z)));
                if (!(rot >= 0))
                {
                    rot += 360;
                }
                // Every container gets the same tilt; the random part is the yaw given to each
                // child below.
                plantContainer.localRotation = UnityEngine.Quaternion.Euler(290, 0, 0);
                // Enumerating a Transform yields its direct children, here the single decoration
                // instance.
                System.Collections.IEnumerator childIterator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(plantContainer);
                while (childIterator.MoveNext())
                {
                    object childItem = childIterator.Current;
                    if (!((childItem is UnityEngine.Transform)))
                    {
                        childItem = Boo.Lang.Runtime.RuntimeServices.Coerce(childItem, typeof(UnityEngine.Transform));
                    }
                    plantContainerSide = ((UnityEngine.Transform)(childItem));
                    plantContainerSide.localRotation = UnityEngine.Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
                    UnityScript.Lang.UnityRuntimeServices.Update(childIterator, plantContainerSide);
                }
                // Tracked so DeactivateTerrain can destroy it.
                plantsArr.Add(((UnityEngine.Transform)plantContainer));
                decorSwitchSide = !(decorSwitchSide);
            }
        }
        plantContainer = ((UnityEngine.Transform)null);
        plantContainerSide = ((UnityEngine.Transform)null);
        plant = ((UnityEngine.Transform)null);
        myTransform = ((UnityEngine.Transform)null);
    }
    public virtual void GenerateTrack()
    {
        // The strip covers rows myColliderOffset to arrayLength-myColliderOffset-1, reaching into
        // the run-up. For example, arrayLength 376 with myColliderOffset 10 gives 356 rows, 1068
        // vertices and 355*12 = 4260 indices.
        int terrainLengthOffsetted = arrayLength - (myColliderOffset * 2);
        UnityEngine.Mesh mesh = ((UnityEngine.Mesh)((UnityEngine.MeshFilter)myTrackObj.GetComponent(typeof(UnityEngine.MeshFilter))).mesh);
        UnityEngine.Vector3[] meshVertices = new UnityEngine.Vector3[terrainLengthOffsetted * 3];
        int[] meshTriangles = new int[(terrainLengthOffsetted - 1) * 2 * 6];
        UnityEngine.Vector2[] meshUV = new UnityEngine.Vector2[terrainLengthOffsetted * 3];
        float deltaAddHEposition = innerArray[1].x - innerArray[0].x;
        int index = 0;
        int asd = 0;
        for (index = myColliderOffset; index < (arrayLength - myColliderOffset); index++)
        {
            for (asd = baseSideOffset; asd < (baseSideOffset + 3); asd++)
            {
                // Copies the three track columns from the terrain vertices, jitter included, so
                // the strip lies exactly on the terrain surface.
                meshVertices[((asd - baseSideOffset) * terrainLengthOffsetted) + index - myColliderOffset] = myMeshVertices[(asd * arrayLength) + index];
            }
        }
        int t = 0;
        int z = 0;
        int x = 0;
        for (z = myColliderOffset; z < ((arrayLength - myColliderOffset) - 1); z++)
        {
            for (x = baseSideOffset; x < ((baseSideOffset + 3) - 1); x++)
            {
                // Same quad split as the terrain, with indices shifted back by myColliderOffset
                // into the strip's own column-by-column layout.
                meshTriangles[t++] = ((x - baseSideOffset) * terrainLengthOffsetted) + z - myColliderOffset;
                meshTriangles[t++] = (((x - baseSideOffset) + 1) * terrainLengthOffsetted) + z - myColliderOffset;
                meshTriangles[t++] = (((x - baseSideOffset) * terrainLengthOffsetted) + z + 1 - myColliderOffset);
                meshTriangles[t++] = (((x - baseSideOffset) + 1) * terrainLengthOffsetted) + z - myColliderOffset;
                meshTriangles[t++] = (((x - baseSideOffset) + 1) * terrainLengthOffsetted) + z + 1 - myColliderOffset;
                meshTriangles[t++] = ((((x - baseSideOffset) * terrainLengthOffsetted) + z + 1) - myColliderOffset);
            }
        }
        float px = 1.0f / (terrainLengthOffsetted - 1);
        float pz = 1.0f / (3 - 1);
        int i = 0;
        int j = 0;
        for (i = myColliderOffset; i < (arrayLength - myColliderOffset); i++)
        {
            for (j = baseSideOffset; j < (baseSideOffset + 3); j++)
            {
                // v takes 0, 0.5 and 1 across the three strip columns.
                meshUV[((j - baseSideOffset) * terrainLengthOffsetted) + i - myColliderOffset] = new UnityEngine.Vector2((i - myColliderOffset) * px, (j - baseSideOffset) * pz);
            }
        }
        mesh.vertices = meshVertices;
        mesh.triangles = meshTriangles;
        mesh.uv = meshUV;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
    public virtual void GenerateCollider()
    {
        UnityEngine.Vector3 v0;
        UnityEngine.Vector3 v1;
        UnityEngine.Vector3 v3;
        float angle;
        float localScaleX;
        // The container sits under this object's parent at world origin, so DeactivateTerrain can
        // destroy all boxes together.
        myColliderObj = new UnityEngine.GameObject("ColliderContainer").transform;
        myColliderObj.parent = ((UnityEngine.Transform)transform).parent;
        myColliderObj.position = UnityEngine.Vector3.zero;
        // One box per segment along column baseSideOffset, starting one segment before the strip's
        // first row and ending one after its last.
        for (int x = myColliderOffset - 1; x < (arrayLength - myColliderOffset + 1); x++)
        {
            v0 = myMeshVertices[(baseSideOffset * arrayLength) + x];
            v1 = myMeshVertices[(baseSideOffset * arrayLength) + x + 1];
            v3 = v1 - v0;
            // Length is taken before z is overwritten; setting z to 200 places the midpoint 100
            // units past v0.z.
            localScaleX = v3.magnitude;
            v3.z = 200f;
            // Slope angle in degrees around z; a rise of 1 over a run of 1 gives 45.
            angle = 57.29578f * UnityEngine.Mathf.Atan2(v3.y, v3.x);
            v3 = v0 + v3 * 0.5f;
            intCubeCol = ((UnityEngine.GameObject)((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(cubeCol, v3, UnityEngine.Quaternion.Euler(0, 0, angle)))));
            // Shifted 12.5 units against its own up direction, so it sits below the sloped
            // segment.
            intCubeCol.transform.position = intCubeCol.transform.position - (intCubeCol.transform.up * 12.5f);
            intCubeCol.transform.parent = ((UnityEngine.Transform)myColliderObj).transform;
            UnityEngine.Vector3 cubeScale = intCubeCol.transform.localScale;
            // Only x is stretched to the segment length; the other axes keep the prefab's scale.
            cubeScale.x = localScaleX;
            intCubeCol.transform.localScale = cubeScale;
            ((UnityEngine.BoxCollider)intCubeCol.GetComponent(typeof(UnityEngine.BoxCollider))).material = physMaterial;
        }
    }
    public virtual void GenerateCollider2()
    {
        collider2 = new UnityEngine.GameObject();
        collider2.transform.parent = ((UnityEngine.Transform)transform);
        collider2.transform.localPosition = UnityEngine.Vector3.zero;
        UnityEngine.Mesh mesh = new UnityEngine.Mesh();
        // Two rows of arrayLength vertices: a bottom row at y -3000 and a top row copied from
        // column baseSideOffset, forming one vertical sheet under the track edge.
        UnityEngine.Vector3[] meshVertices = new UnityEngine.Vector3[arrayLength * 2];
        int[] meshTriangles = new int[(arrayLength - 1) * 1 * 6];
        UnityEngine.Vector2[] meshUV = new UnityEngine.Vector2[arrayLength * 2];
        int index = 0;
        int asd = 0;
        for (index = 0; index < arrayLength; index++)
        {
            for (asd = 0; asd < 2; asd++)
            {
                if (asd == 0)
                {
                    // Bottom x comes from column 0, which differs from the top row's x only where
                    // GenerateMesh jittered x.
                    meshVertices[index] = myMeshVertices[index];
                    meshVertices[index].z = myMeshVertices[(baseSideOffset * arrayLength) + index].z;
                    meshVertices[index].y = -3000;
                }
                else
                {
                    meshVertices[arrayLength + index] = myMeshVertices[(baseSideOffset * arrayLength) + index];
                }
            }
        }
        int t = 0;
        int z = 0;
        int x = 0;
        for (z = 0; z < (arrayLength - 1); z++)
        {
            for (x = 0; x < (1 + 1 - 1); x++)
            {
                meshTriangles[t++] = (x * arrayLength) + z;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z;
                meshTriangles[t++] = (x * arrayLength) + z + 1;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z;
                meshTriangles[t++] = ((x + 1) * arrayLength) + z + 1;
                meshTriangles[t++] = (x * arrayLength) + z + 1;
            }
        }
        float px = (1.0f) / (arrayLength - 1);
        float pz = (1.0f) / 1;
        int i = 0;
        int j = 0;
        for (i = 0; i < arrayLength; i++)
        {
            for (j = 0; j < 2; j++)
            {
                meshUV[(j * arrayLength) + i] = new UnityEngine.Vector2(i * px, j * pz);
            }
        }
        mesh.vertices = meshVertices;
        mesh.triangles = meshTriangles;
        mesh.uv = meshUV;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        ((UnityEngine.MeshFilter)collider2.AddComponent(typeof(UnityEngine.MeshFilter))).mesh = mesh;
        UnityEngine.MeshRenderer collider2Renderer = ((UnityEngine.MeshRenderer)collider2.AddComponent(typeof(UnityEngine.MeshRenderer)));
        collider2Renderer.material = MeshMaterial;
        // Shadows are turned off for this sheet.
        collider2Renderer.castShadows = false;
    }
    public virtual void CreateFirstBlendmap()
    {
        // ActivateTerrain does not call this, though both ActivateTerrain and DeactivateTerrain
        // destroy blendTexture.
        blendTexture = new UnityEngine.Texture2D(256, 256);
        float x = 0;
        float hhh = 6.28f;
        float hh = 0.58f;
        float o = 8.319f;
        float oo = 1.04f;
        float ooo = 0.09f;
        // Replaces the shared perlin and fractal fields with a differently tuned pair.
        perlin = new Perlin();
        float tpx = 0;
        fractal = new FractalNoise(hh, hhh, o, perlin);
        for (int i = 0; i < 256; i++)
        {
            for (int j = 0; j < 256; j++)
            {
                // Time.deltaTime has one value throughout this loop, so it shifts the whole
                // pattern equally.
                x = UnityEngine.Time.deltaTime;
                tpx = fractal.HybridMultifractal((i * ooo) + (x * 0.6f), (j * ooo) + (x * 0.6f), oo);
                // Samples below 0.3 become 0 and samples above 0.6 become 1; values between stay
                // as they are and become the alpha.
                if (!(tpx >= 0.3f))
                {
                    tpx = 0;
                }
                if (!(tpx <= 0.6f))
                {
                    tpx = 1;
                }
                UnityEngine.Color col = new UnityEngine.Color(1, 1, 1, tpx);
                blendTexture.SetPixel(i, j, col);
            }
        }
        blendTexture.Apply();
        ((UnityEngine.Material)((UnityEngine.Component)this).renderer.material).SetTexture("_BlendMap1", blendTexture);
    }
    public virtual void CreateTrackmap()
    {
        // About one pixel per grid quad: arrayLength wide and arrayWidth+2 tall, matching the
        // terrain UVs, where v steps by 1/(arrayWidth+2).
        trackTexture = new UnityEngine.Texture2D(arrayLength, arrayWidth + 2);
        float alpha = 0;
        for (int i = 0; i < arrayLength; i++)
        {
            for (int j = 0; j < (arrayWidth + 2); j++)
            {
                alpha = 1;
                // Pixel rows baseSideOffset and baseSideOffset+1 cover the two quad bands between
                // columns baseSideOffset and baseSideOffset+2, the bands the track strip covers;
                // they get alpha 0, everything else 1.
                if ((j == baseSideOffset || j == (baseSideOffset + 1)))
                {
                    alpha = 0;
                }
                UnityEngine.Color col = new UnityEngine.Color(1, 1, 1, alpha);
                trackTexture.SetPixel(i, j, col);
            }
        }
        trackTexture.Apply();
        ((UnityEngine.Material)((UnityEngine.Component)this).renderer.material).SetTexture("_TrackMap", trackTexture);
    }
    public virtual void Main()
    {
    }
}
