/*
 * Builds a procedural mountain range around a track line. A height grid is made from smoothed
 * track points and shaped into sloped side walls with fractal noise. From that grid it builds a
 * rendered mesh, a three-column track mesh, box colliders along the ridge edge, a vertical skirt
 * mesh under that edge, randomly placed decoration instances and a track texture. Init must run
 * before ActivateTerrain, which calls the builders in a fixed order because each reads state the
 * previous one left behind (mountainData, innerArray, myMeshVertices, canPlant). DeactivateTerrain
 * destroys the generated objects and restores the offsets that Create2DArray widened, so the
 * segment can be activated again.
 */
using UnityEngine;
using UnityScript.Lang;

public class MountainChain : MonoBehaviour
{
    // ############################## PUBLIC ##############################
    //Inspector parameters
    public GameObject cubeCol;
    /// <summary>
    /// Pool that GenerateDecorations samples uniformly. Each entry's chances, offsetSpaces and
    /// decorTransform decide whether it is placed, how far it is shifted along the row and what is
    /// instantiated.
    /// </summary>
    public Decor[] decorations;
    /// <summary>
    /// Compared with the steepest of four finite-difference gradients at a grid point. A point is
    /// plantable only when that gradient is strictly below this value.
    /// </summary>
    public float maxSlope;							// Maximaler Slope fuer plazierung
    /// <summary>
    /// Given in unexpanded ridge points. Create2DArray widens it in place by lineSmoothFactor, and
    /// DeactivateTerrain copies it back from origVal1.
    /// </summary>
    public int baseSideOffset;						// Breite des Gebirges
    /// <summary>
    /// Number of padding rows before and after the track. It is widened the same way as
    /// baseSideOffset and restored from origVal2.
    /// </summary>
    public int sideOffset;							// Laenge des Gebirges
    /// <summary>
    /// Extra points per original interval: a count n becomes n + (n-1)*lineSmoothFactor, so 20 with
    /// factor 2 becomes 58. Z spacing is divided by lineSmoothFactor+1 to match.
    /// </summary>
    public int lineSmoothFactor;					// Hoehenlinien-Glaettung
    /// <summary>
    /// Added to the drop depth of the left and end parabolas, so those slopes bottom out near
    /// -(maxLineHeight + heightOffset).
    /// </summary>
    public float heightOffset;						// Offset bei der Hoehe
    public Material MeshMaterial;
    public PhysicMaterial physMaterial;
    /// <summary>
    /// Scales only the Z spacing and start of the right-hand relief. Init replaces zero, negative
    /// or NaN with 1, because GenerateMesh divides startZ by it.
    /// </summary>
    public float mountainWidthFactor;			    // Faktor fuer Mesh-Verbreiterung
    /// <summary>
    /// h, lacunarity and octaves build the FractalNoise in ActivateTerrain. offset is the third
    /// argument to HybridMultifractal, and scale multiplies the row and column indices used as
    /// noise coordinates.
    /// </summary>
    public float lacunarity = 6.18f;
    public float h = 0.69f;
    public float octaves = 8.379f;
    public float offset = 0.75f;
    public float scale = 0.09f;
    public GameObject treeToInstance;

    
    // ############################## PRIVATE ##############################
    //Internal Variables
    private Array plantsArr;						    // array containing all plants in this segment
    //Reference Variables
    private GameObject collider2;						// 2nd collider
    /// <summary>
    /// Set by Create2DArray, read there and by GenerateMesh for deltaX and startX, then released at
    /// the end of ActivateTerrain.
    /// </summary>
    private Vector3[] innerArray;					    // intermidiate array for smoothing
    /// <summary>
    /// Unexpanded baseSideOffset plus one. GenerateMesh uses it so the three ridge columns land at
    /// z = -lineWidth, 0 and +lineWidth whatever the smoothing factor.
    /// </summary>
    private float origBaseOffset;					    // Original Breite des Gebirges
    /// <summary>
    /// Only holds the most recent box clone; all clones are reached through myColliderObj.
    /// </summary>
    private GameObject intCubeCol;
    //Data Variables
    private Array mountainData;
    /// <summary>
    /// Decides in DeactivateTerrain between tearing down and calling Init.
    /// </summary>
    private bool isActive = false;
    /// <summary>
    /// Rows: the smoothed ridge points plus sideOffset padding rows at each end.
    /// </summary>
    private int arrayLength = 0;					    // multidimensionale Laenge des Arrays
    /// <summary>
    /// Columns: 2*baseSideOffset+3. Each row also holds three border columns beyond this, so rows
    /// are arrayWidth+3 long.
    /// </summary>
    private int arrayWidth = 0;						    // multidimensionale Breite des Arrays
    /// <summary>
    /// Restored into the live fields only while hasChanged is set.
    /// </summary>
    private int origVal1 = 0;							// Original Breite des Gebirges
    private int origVal2 = 0;							// Original Laenge des Gebirges
    private float TerrainAmplitude;
    /// <summary>
    /// Rows at each end reshaped by the down and up parabolas. The value Init sets is overwritten
    /// by Create2DArray with the expanded sideOffset minus 15 before any use.
    /// </summary>
    private int sideDownOffset;						    // Abstand
    //Calculation Variables
    private Perlin perlin;	
	/// <summary>
	/// Rebuilt on every activation. CreateSecondBlendmap replaces both perlin and fractal with its
	/// own parameters.
	/// </summary>
	private FractalNoise fractal;
    // Meshparameter Stuff
    private GameObject myTrackObj;                      // Trackmesh
    /// <summary>
    /// Container created per activation under this transform's parent. DeactivateTerrain destroys
    /// it together with every box clone under it.
    /// </summary>
    private Transform myColliderObj;                    // Colliderobjekt
    /// <summary>
    /// Computed once in Init from the unexpanded sideOffset. GenerateTrack and GenerateCollider
    /// skip this many rows at each end of the expanded grid.
    /// </summary>
    private int myColliderOffset;						// Breite des Colliders
    /// <summary>
    /// Column-major vertex grid, index j*arrayLength + i. It is read by GenerateTrack,
    /// GenerateCollider, GenerateCollider2 and GenerateDecorations after GenerateMesh fills it.
    /// </summary>
    private Vector3[] myMeshVertices;					// Koordinaten des Meshs
    private Texture2D blendTexture;				        // Texture1: Blendoperationen auf Chunk-Basis fuer Terrain2
    private Texture2D trackTexture;				        // Texture2: Auflistungstexture fuer Track
    /// <summary>
    /// One flag per right-side grid point, index (j-baseSideOffset-6)*rowCount +
    /// (i-sideDownOffset). It is filled in GenerateMesh and nulled by GenerateDecorations.
    /// </summary>
    private bool[] canPlant;                            // array zum speichern, ob ein objekt hier platziert werden kann
    // Load and save Booleans
    private bool isLoaded = false;						// Zur Sicherheit, ob Mesh geladen wurde
    /// <summary>
    /// Set by Create2DArray once the offsets have been widened, so DeactivateTerrain knows to undo
    /// the widening.
    /// </summary>
    private bool hasChanged = false;					// Zur Pruefung bzw. Reset
	
	
	// ############################## METHODS ##############################
    public virtual void Init()
    {
		plantsArr = new Array();
        // Snapshots of the unexpanded offsets. Create2DArray widens the live fields, and
        // DeactivateTerrain copies these back.
        origVal1 = baseSideOffset;                                                              // for reversal
        origVal2 = sideOffset;
        origBaseOffset = baseSideOffset + 1;
        // Transform.Find returns null when there is no child named "Collider", so that child must
        // exist before Init runs.
        myTrackObj = ( transform.Find("Collider") as Transform).gameObject;           // Retrieve Track-Obj
        if(!this.gameObject.GetComponent(typeof(MeshFilter))) this.gameObject.AddComponent(typeof(MeshFilter));     // If no Meshfilter, Create one
        if(!this.gameObject.GetComponent(typeof(MeshRenderer))) this.gameObject.AddComponent("MeshRenderer");        // and Renderer
        if(!myTrackObj.GetComponent(typeof(MeshFilter))) myTrackObj.AddComponent(typeof(MeshFilter));                // If no Meshfilter for Track, add one
        // Provisional value; Create2DArray replaces it before any builder reads it.
        sideDownOffset = sideOffset - 10;
        // Based on the unexpanded sideOffset, e.g. 20 gives 5, while the rows it offsets into
        // belong to the expanded grid.
        myColliderOffset = sideOffset - 15;
        // Written as a negated comparison, so NaN is also replaced.
        if(!(mountainWidthFactor > 0)) mountainWidthFactor = 1;
    }

    // Creates the 3D polygonal data for mountain generation
    public virtual void ActivateTerrain()
    { 
        // Releases the textures of a previous activation before CreateTrackmap allocates new ones.
        if(blendTexture) Destroy(blendTexture);                                     // Reset Existing Texture
        if(trackTexture) Destroy(trackTexture);                                     // and Trackmap

		// Fresh noise objects for each activation, built from the inspector parameters.
		perlin = new Perlin();												// create new Perlin object
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);			// create perlin noise parameters

        isActive = true;                                                                     // Set this to Active
      
        // The order is required. SmoothCurve needs the grid; GenerateMesh needs the grid and
        // innerArray; GenerateTrack, GenerateCollider and CreateTrackmap read myMeshVertices and
        // the widened offsets.
        Create2DArray();                                     // Create our 2D array of elevation points;
        SmoothCurve();                                       // Elevation-Smoothing
        GenerateMesh();                                      // Generate the actual Mesh
        GenerateTrack();						             // Generate Trackshape
        GenerateCollider();					                 // Create our Boxcolliders
        CreateTrackmap();
        // GenerateMesh is the last reader of innerArray.
        innerArray = null;
    }

    // Deactivates this, asset, if already active
    public virtual void DeactivateTerrain()
    {
        // A segment that was never activated is initialised instead of torn down.
        if (isActive)
        {
            // Undoes the widening from Create2DArray; without this, each activation would widen
            // the already widened values again.
            if (hasChanged)                                  // If this segment has changed
            {
                sideOffset = origVal2;                       // Reverse values that may have been changed by Adaptation
                baseSideOffset = origVal1;
            }
            hasChanged = false;
            isActive = false;
            (this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();  
            (myTrackObj.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();  
            // Destroying the container also destroys every box clone parented to it.
            Destroy(myColliderObj.gameObject);
			// Decoration instances recorded by GenerateDecorations are destroyed one by one, then
			// the list is emptied.
			foreach(Transform item in plantsArr)
				{
					Destroy(item.gameObject);
				}
			plantsArr.Clear();
            // The skirt mesh was created with new Mesh, so it is destroyed explicitly in addition
            // to its GameObject.
            Destroy((collider2.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            Destroy(collider2);
        }
        else Init();
    }

    // Creates the 2D-Array for our Elevation Data
    public virtual void Create2DArray()
    {
        Array tempArray = new Array();
    
        // Widens both offsets to the smoothed resolution: sideOffset 20 with lineSmoothFactor 2
        // becomes 20 + 19*2 = 58.
        sideOffset += (sideOffset-1)*lineSmoothFactor;
        baseSideOffset += (baseSideOffset-1)*lineSmoothFactor;
        // Overrides the value from Init using the widened sideOffset, e.g. 58 - 15 = 43.
        sideDownOffset = sideOffset - 15;
        hasChanged = true;

        // Smooth the main ridge
        innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);

        // Declarations
        arrayLength = innerArray.Length+(sideOffset*2);
        // Example: 100 smoothed points with sideOffset 58 give arrayLength 216; baseSideOffset 28
        // gives arrayWidth 59, with ridge columns 28 to 30.
        arrayWidth = baseSideOffset*2+3;

        int i = 0;
        int j = 0;

        for( i = 0; i < arrayLength; i++) 
        {
            tempArray[i] = new Array();
            // Every row gets arrayWidth+3 entries; the three past arrayWidth are filled later as
            // border columns.
            for(j = 0; j < arrayWidth+2+1; j++)                                        // createing the 2D array             
            {
                (tempArray[i] as Array)[j] = 0f;
                // With the example sizes, rows 0-57 take the first point's height across all
                // columns and rows 156-215 take the last point's height. Rows 58-155 set only
                // columns 28-30 to innerArray[i-58].y and leave the rest at 0 for SmoothCurve.
                if (i < sideOffset)                                                     // the first columns only get the height
                    (tempArray[i] as Array)[j] = innerArray[0].y;                       // at the beginning
                else if (i >= arrayLength-sideOffset-2)
                    (tempArray[i] as Array)[j] = innerArray[innerArray.Length-1].y;     // or the end of the track
                else if ( j >= baseSideOffset && j <= baseSideOffset+2 && i >= sideOffset )
                    (tempArray[i] as Array)[j] = innerArray[i-sideOffset].y;
                    
            }
        }
        mountainData = tempArray;    
    }

    // Smooth the edges of the sidewalls
    public virtual void SmoothCurve()
    {
        float adapt = 0;
        float height = arrayWidth*0.5f;                     // Hoehe parabel
        float maxHeight = 2.5f;                             // Breite parabel
        // Only an initial value; every branch below recomputes a for its own parabola.
        float a = -maxHeight/(height*height);               // Bestimmung Parameter a
        int i=0;
        int j=0;

        // PERLIN NOISE AS HEIGHT BASE
        // temp Array with starting values for Noise
        float[] tempY = new float[arrayLength];
        // Per-row target rise for the right side: a quarter of maxLineHeight minus the ridge
        // height, plus 100 times fractal noise. Time.time shifts the noise sample on each
        // activation.
        for(i = 0; i < arrayLength; i++) tempY[i] = GUISettingss.maxLineHeight*0.25f - UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) 
            + 100*fractal.HybridMultifractal(i*scale + Time.time, baseSideOffset*scale + Time.time, offset);

        float avg = 0;
        int tempInt = 0;
        float[] tempYB = new float[arrayLength];        
        // Seven-point moving average: row 10 becomes the mean of rows 7 to 13. The first and last
        // three rows keep their raw value because the window would leave the array.
        for(i = 0; i < arrayLength; i++)                                // Smoothing the values
        {
            if ( i < 3 || i >= arrayLength-3 ) avg = tempY[i];
            else
            {
                avg = 0;
                for ( tempInt = i-3; tempInt <= i + 3; tempInt++ ) avg += tempY[tempInt];
                avg /= 7;
            }
            tempYB[i] = avg;
        }


        // Left SIDE CALCULATIONS
        for ( i = sideDownOffset; i < arrayLength-sideDownOffset; i++ )
            for ( j = 0; j < arrayWidth; j++)
                if ( j < baseSideOffset )
                {
                    // Left side falls from the ridge along a parabola. With baseSideOffset 10,
                    // column 9 drops by 0.5625% of (ridge + maxLineHeight + heightOffset) and
                    // column 0 by 95%, ending near -(maxLineHeight + heightOffset).
                    adapt = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + GUISettingss.maxLineHeight + heightOffset;
                    a = -adapt/ Mathf.Pow((float)baseSideOffset, 2);
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + a * Mathf.Pow(baseSideOffset-j-0.25f, 2);
                }
                else if (j > baseSideOffset + 2)            // Base border
                {
                    // Right side rises by tempYB[i]*(j-b-2)²/b². At the last column j = 2b+2 the
                    // factor is exactly 1, so the edge reaches ridge + tempYB[i], about
                    // maxLineHeight/4 plus noise where the ridge changes slowly.
                    adapt = tempYB[i];
                    a =  adapt / Mathf.Pow((float)baseSideOffset, 2);
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + a * Mathf.Pow(j-baseSideOffset-2, 2);
                }
        
        // The column loop is outermost so column baseSideOffset of every end row is lowered first.
        // The right-side cells of those rows then build on the already lowered ridge.
        for ( j = 0; j < arrayWidth + 2 + 1; j++)       // Down & Up SIDE CALCULATIONS
        {
            for ( i = 0; i < sideDownOffset ; i++)      // Down sideDownOffset
                if ( j <= baseSideOffset + 2 )
                {
                    // Reference is row sideDownOffset's value in the same column. The drop grows
                    // with (sideDownOffset-i)², so row 0 loses the full (ref + maxLineHeight +
                    // heightOffset).
                    adapt = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + GUISettingss.maxLineHeight + heightOffset;
                    a =  -adapt / Mathf.Pow((float)sideDownOffset, 2);
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[sideDownOffset] as Array)[j].ToString()) + a * Mathf.Pow((float)(sideDownOffset-i), 2);
                }
                else
                {
                    // Right-side columns of the end rows use the same rising parabola as the
                    // middle rows.
                    adapt = tempYB[i];
                    a = adapt / Mathf.Pow( (float)baseSideOffset, 2 );
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + a * Mathf.Pow( (float)(j - baseSideOffset - 2), 2 );
                }
        }
        
        // Up SIDE
        for ( j = 0; j < arrayWidth + 2 + 1; j++)
        {
            // Mirror of the lower end, referencing row arrayLength-sideDownOffset-1. The drop
            // grows from 0 at the first rewritten row to (sideDownOffset-1)²/sideDownOffset² at
            // the last.
            for ( i = arrayLength-sideDownOffset; i < arrayLength; i++)      // Up sideDownOffset
                if ( j <= baseSideOffset + 2 )
                {
                    adapt = UnityBuiltins.parseFloat((mountainData[arrayLength - sideDownOffset - 1] as Array)[j].ToString()) + GUISettingss.maxLineHeight + heightOffset;
                    a =  -adapt / Mathf.Pow((float)sideDownOffset, 2);
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[arrayLength - sideDownOffset - 1] as Array)[j].ToString()) + a * Mathf.Pow((float)(i - arrayLength + sideDownOffset), 2);
                }
                else
                {
                    adapt = tempYB[i];
                    a =  adapt / Mathf.Pow((float)baseSideOffset, 2);
                    (mountainData[i] as Array)[j] = UnityBuiltins.parseFloat((mountainData[i] as Array)[baseSideOffset].ToString()) + a * Mathf.Pow((float)(j-baseSideOffset-2), 2);
                }
        }
        
        // XTRA BORDERS
        float maxHeightBorder = 0;
        // Every row gets three border columns beyond the outer right edge: +150, +250 and +150
        // above column arrayWidth-1, overwriting whatever the end-row loops wrote there.
        for(i = 0; i < arrayLength; i++ )
        {
            for(j = arrayWidth; j < arrayWidth + 2 + 1; j++ )
            {
                if ( j == arrayWidth )                 // 150 above the last point (left)
                {
                    maxHeightBorder = UnityBuiltins.parseFloat((mountainData[i] as Array)[arrayWidth-1].ToString())+150f;
                    (mountainData[i] as Array)[j] = maxHeightBorder;
                }
            
                else if ( j == arrayWidth + 1 )            // peak
                {
                    maxHeightBorder = UnityBuiltins.parseFloat((mountainData[i] as Array)[arrayWidth - 1].ToString())+250f;
                    (mountainData[i] as Array)[j] = maxHeightBorder;
                }
            
                else if ( j == arrayWidth + 2 )            // 150 above the last point (right)
                {
                    maxHeightBorder = UnityBuiltins.parseFloat((mountainData[i] as Array)[arrayWidth - 1].ToString())+150f;
                    (mountainData[i] as Array)[j] = maxHeightBorder;
                }
            }
        }
    }

    // create the mesh for the Mountain
    public virtual void GenerateMesh()
    {
        // Retrieve / Create MeshFilter & Mesh
        Mesh mesh = (this.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;                             // Retrieve MeshFilter
        
        // Add Components
        myMeshVertices = new Vector3[arrayLength * (arrayWidth+2+1)];                                                 // Create Vertices Array
        // Two triangles for each quad between neighbouring rows and neighbouring columns:
        // (arrayLength-1) by (arrayWidth+2) quads.
        int[] triangles = new int[(arrayLength -1) * (arrayWidth-1 +2 + 1) * 6];                                      // Create Triangles Array
        Vector2[] uvMapping = new Vector2[arrayLength*(arrayWidth+2+1)];                                              // Create UV Mapping Array

        // Declarations
        float deltaX = innerArray[1].x - innerArray[0].x;                                                   // Delta X of one row of polygon (fixed)
        // Column spacing after smoothing, scaled by mountainWidthFactor; with lineSmoothFactor 2
        // each original line width is split into three steps.
        float deltaZ = GUISettingss.lineWidth*mountainWidthFactor*(1f/ (lineSmoothFactor+1f));              // Delta Z of one column of polygon
        // Shifts the start back by sideOffset rows, so row sideOffset sits at the first ridge
        // point's x. This assumes evenly spaced ridge points, since deltaX comes only from the
        // first pair.
        float startX = innerArray[0].x - deltaX*sideOffset;                                                 // Starting point of generation
        // Dividing this by mountainWidthFactor gives -lineWidth*origBaseOffset, the unscaled left
        // start used by the left and middle parts.
        float startZ = -mountainWidthFactor*GUISettingss.lineWidth*origBaseOffset;                                       // 2nd dimension starting point
        
        // Slope data for the plant placement
        canPlant = new bool[(arrayLength-2*sideDownOffset) * (arrayWidth-baseSideOffset-7)];
        
        // Number of plantable rows; used as the row stride of canPlant.
        float width = arrayLength - 2*sideDownOffset;

        int i = 0, j = 0;                                                                               // counter variables
        for(i = 0; i < arrayLength; i++)                                                                // all columns
        for(j = 0; j < arrayWidth+2+1; j++)                                                             //Single point
            if(j > baseSideOffset + 2)                                                                   // right side relief
            {
                // Right-side relief is the only part spaced by the scaled deltaZ.
                myMeshVertices[j * arrayLength + i] = new Vector3(startX + i*deltaX,
                                                        UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()),
                                                        startZ + (j+baseSideOffset-origBaseOffset+1)*deltaZ);
                
                // In CanPLant
                if(j >= baseSideOffset + 6 && j < arrayWidth-1 &&                   // leftmargin + plant width < lastposition
                    i >= sideDownOffset && i < arrayLength - sideDownOffset)        // Upper & lower margin of plants
                    {
                        // Absolute gradients toward the previous and next row (over deltaX) and
                        // the previous and next column (over deltaZ). The largest of the four
                        // decides plantability.
                        float up = Mathf.Abs( ( UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i-1] as Array)[j].ToString()) ) / deltaX);
                        float down = Mathf.Abs( ( UnityBuiltins.parseFloat((mountainData[i + 1] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) ) / deltaX);
                        float left = Mathf.Abs( ( UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j - 1].ToString()) ) / deltaZ);
                        float right = Mathf.Abs( ( UnityBuiltins.parseFloat((mountainData[i] as Array)[j+1].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) ) / deltaZ);
                        up = Mathf.Max(Mathf.Max(Mathf.Max(up, down), left), right);
                        // j runs from b+6 to arrayWidth-2, which is arrayWidth-b-7 values, exactly
                        // the column count canPlant was sized for.
                        canPlant[(int)((j - baseSideOffset -6)* width + (i - sideDownOffset))] = (up < maxSlope);
                    }
            }
            else if (j < baseSideOffset)                                                                    // left side relief
            {
                    // Left side ignores mountainWidthFactor. With original half-width 10 and
                    // factor 2 (b = 28), column 27 sits at -11L + 27*L/3 = -2L, one line width
                    // before the first ridge column.
                    myMeshVertices[j * arrayLength + i] = new Vector3(startX + i*deltaX,
                                                            UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()),
                                                            startZ / mountainWidthFactor + (j*GUISettingss.lineWidth*(1f/ (lineSmoothFactor+1f))));
            }
            else                                                                                            //middle part
            {
                // Ridge columns are one full lineWidth apart: j = b, b+1, b+2 land at -L, 0 and
                // +L, because startZ/mountainWidthFactor equals -L*origBaseOffset.
                myMeshVertices[j * arrayLength + i] = new Vector3(startX + i*deltaX,
                                                        UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()),
                                                        startZ/mountainWidthFactor + (j-baseSideOffset+origBaseOffset-1)*GUISettingss.lineWidth );
            }
        // TRIANGLE MAPPING
        int counter = 0;
        int x = 0;
        // Each quad between column x and x+1 is split into two triangles sharing the edge from
        // (x+1, i) to (x, i+1).
        for ( i = 0; i < arrayLength-1; i++)
        for ( x = 0; x < (arrayWidth+2+1-1); x++)
        {
            triangles[counter++] = (x) * arrayLength+i;
            triangles[counter++] = (x+1)*arrayLength+i ;
            triangles[counter++] = (x) * arrayLength+i+1;

            triangles[counter++] = (x+1)*arrayLength+i ;
            triangles[counter++] = (x+1)*arrayLength+i+1;
            triangles[counter++] = (x) * arrayLength+i+1;
        }

        //UV MAPPING INIT
        float deltaZUV = 1/((float)arrayLength-1);
        // u runs 0..1 along the rows and v runs 0..1 across all arrayWidth+3 columns.
        float deltaYUV = 1/((float)arrayWidth+2+1-1);
        for(i = 0; i < arrayLength; i++)
        for(j = 0; j < arrayWidth+2+1; j++)
            uvMapping[j*arrayLength+i] = new Vector2(i*deltaZUV, j*deltaYUV);                                   // UV mapping

        // Ship Mesh to MeshFilter
        mesh.vertices = myMeshVertices;
        // Vertices are assigned before triangles so every triangle index refers to an existing
        // vertex.
        mesh.triangles = triangles;
        mesh.uv = uvMapping;
		
        // Setting the Material
        this.renderer.material = MeshMaterial;

        mesh.RecalculateNormals();                                                                          // Reinitialize all vertices
        mesh.RecalculateBounds();

        // Create the second collider
        GenerateCollider2();
        // GenerateDecorations consumes and then nulls canPlant, so it only works right after this
        // method has refilled it.
        if(!GUISettingss.fastRender)
            GenerateDecorations();
    }

    /// <summary>
    /// Walks a coarse grid over the plantable region and instantiates a random decoration at a grid
    /// point when a chance roll and the slope flag allow it.
    /// </summary>
    public virtual void GenerateDecorations()
    {
        Transform transf = this.transform;
        Transform tempTrans = null;                                                         // intermediate variable for instances
        int i,j,x,y,pos,k;
        int jump = 11, wide = 2;
        // About eleven steps along the rows; a region of 120 plantable rows gives stepX 10.
        int stepX = (arrayLength - 2*sideDownOffset)/jump;                                  // step from left to right
        // About two steps across the plantable columns.
        int stepY = (arrayWidth - 7 - baseSideOffset)/wide;                                 // step from top to buttom
        float width = arrayLength - 2*sideDownOffset;
        bool shift = false;

        for(i = sideDownOffset; i < arrayLength-sideDownOffset; i += stepX)                 // from left to right
        {
            for(j = baseSideOffset + 6; j < arrayWidth-1; j += stepY)                       // from top to buttom
            {
                pos = Random.Range(0, decorations.Length);                                  // get the index
                // Random.Range with ints excludes the maximum, so the roll is 1..9. A decoration
                // with chances 4 passes on 1, 2 or 3, i.e. 3 times in 9.
                if(Random.Range(1, 10) >= decorations[pos].chances)
                    continue;
                // Row jitter in [-offsetSpaces, offsetSpaces), or [0, offsetSpaces) when the row
                // is too close to the start. Every other placed decoration is also pushed half a
                // step further.
                x = i + Random.Range(i - decorations[pos].offsetSpaces <= 0 ? 0 : -decorations[pos].offsetSpaces, decorations[pos].offsetSpaces) + (shift ? (stepX/2) : 0);           // calculate the offset
                y = j;
                // Same layout as in GenerateMesh: column offset times row count plus row offset.
                k = (int)((y - baseSideOffset - 6) * width + (x - sideDownOffset));
                // The index must lie in 1..canPlant.Length-1 and the point must have passed the
                // slope test.
                if(k > 0 && k < canPlant.Length && canPlant[k])                             // only if the position is nonEdgyy
                {
                    tempTrans = (Transform)Instantiate(decorations[pos].decorTransform) as Transform;   // create the instance
                    tempTrans.parent = transf;
                    // The vertex position is local to the mesh, so setting localPosition under
                    // this transform puts the decoration on the surface.
                    tempTrans.localPosition = myMeshVertices[y * arrayLength + x];
                    tempTrans.localScale = Vector3.one * Random.Range(30f, 50f);
                    tempTrans.localRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
                    // Recorded so DeactivateTerrain can destroy it.
                    plantsArr.Add(tempTrans);
                }
                // Toggled only after a decoration passes the chance roll, not on skipped points.
                shift = !shift;
            }
        }
        // Releases the slope flags; a new GenerateMesh call is needed before decorations can be
        // placed again.
        canPlant = null;
        tempTrans = null;
        transf = null;
        
    }

    // Generate a Track on the MountainRidge for movement
    public virtual void GenerateTrack()
    {                                                                                 
        // Mesh Generation
        int widthOfTrack = myColliderOffset*2;
        // Rows between the collider margins at both ends; each row contributes three vertices.
        int trackWidth = arrayLength - widthOfTrack;                                       // generation of track (Collider to Collider)

        Mesh mesh = (myTrackObj.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;     // Retrieve MeshFilter
        // Three columns of trackWidth vertices, laid out column by column like the mountain grid.
        Vector3[] tempVertices = new Vector3[trackWidth * 3];         // Making own Array of Vertices
        int[] tempTriangles = new int[(trackWidth-1) * 2 * 6];                        // Making own Array of Triangles for Triangle-Setup
        Vector2[] tempUVMapping = new Vector2[trackWidth * 3];      // Making own Array of UVMappings

        // Getting vertices
        int i, j;
        // Copies the three ridge columns of the mountain mesh, so the track surface coincides
        // exactly with the ridge.
        for(i = myColliderOffset; i < arrayLength - myColliderOffset; i++)                                      // from left to right
            for(j = baseSideOffset; j < baseSideOffset+3; j++)                                   // from up to down
                tempVertices[(j-baseSideOffset)* trackWidth + i - myColliderOffset] = myMeshVertices[j * arrayLength + i];
        
        // Mesh Triangles Setup
        int tempTriangleCounter = 0;
        int x, y;

        // Two quads per row pair (three columns give two gaps), split like the mountain's quads.
        for(y = myColliderOffset; y < arrayLength - myColliderOffset-1; y++)                                    // from left to tright
            for(x = baseSideOffset; x < baseSideOffset+3-1; x++)                                 // from up to down
            {
                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset) * trackWidth + y - myColliderOffset;
                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset + 1) * trackWidth + y - myColliderOffset;
                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset) * trackWidth + (y + 1) - myColliderOffset;

                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset + 1) * trackWidth + y - myColliderOffset;
                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset + 1) * trackWidth + (y + 1) - myColliderOffset;
                tempTriangles[tempTriangleCounter++] = (x - baseSideOffset) * trackWidth + (y + 1) - myColliderOffset;
            }
        
        float deltaZUV = 1/((float)trackWidth-1);
        // v is 0, 0.5 and 1 across the three track columns.
        float deltaYUV = 0.5f;
        for(i = myColliderOffset; i < arrayLength-myColliderOffset; i++)                                        // from left to right
            for(j = baseSideOffset; j < baseSideOffset+3; j++)                                    // from up to down
                tempUVMapping[(j-baseSideOffset)* trackWidth + i - myColliderOffset] = new Vector2((i - myColliderOffset) * deltaZUV, (j - baseSideOffset) * deltaYUV);
                    
        // Vertices before triangles, as in GenerateMesh.
        mesh.vertices = tempVertices;
        mesh.triangles = tempTriangles;
        mesh.uv = tempUVMapping;
        
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    // Generate Boxcolliders for inner Track
    public virtual void GenerateCollider()
    {
        Vector3 leftCol = Vector3.zero;
        Vector3 rightCol;
        Vector3 tempDist = Vector3.zero;
        float angle = 0;
        float distance = 0;
        int i = myColliderOffset - 1;

        // A fresh container per activation; its GameObject is destroyed in DeactivateTerrain.
        myColliderObj = (new GameObject("ColliderContainer")).transform;
        // The container sits beside this segment under the same parent at the origin, and the
        // vertex coordinates are used directly as box positions.
        myColliderObj.parent = this.transform.parent;
        myColliderObj.position = Vector3.zero;

        // Covers rows myColliderOffset-1 to arrayLength-myColliderOffset, one segment more at each
        // end than the track mesh; each box spans row i to i+1 of ridge column baseSideOffset.
        for(i = myColliderOffset - 1; i < arrayLength - myColliderOffset + 1; i ++)
        {
            leftCol = myMeshVertices[baseSideOffset * arrayLength + i];
            rightCol = myMeshVertices[baseSideOffset * arrayLength + i+1];
            tempDist = rightCol - leftCol;
            distance = tempDist.magnitude;
            // distance was taken before this, so it still includes the real z difference. The z of
            // 200 only shifts the midpoint below by 100 toward positive z.
            tempDist.z = 200;
            // Pitch of the segment in the x-y plane, in degrees, used as rotation about z.
            angle = Mathf.Rad2Deg * Mathf.Atan2(tempDist.y, tempDist.x);
            // Midpoint of the segment in x and y, with z offset by 100 from the ridge edge.
            tempDist = leftCol + tempDist * 0.5f;

            intCubeCol = (GameObject)Instantiate(cubeCol, tempDist, Quaternion.Euler(0,0,angle));
            // Moves the box down along its own tilted up axis so its top lies near the ridge
            // surface.
            intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up * 12.5f;
            intCubeCol.transform.parent = myColliderObj.transform;

            Vector3 colScale = intCubeCol.transform.localScale;
            // Stretches the box to the segment length so consecutive boxes meet end to end.
            colScale.x = distance;
            intCubeCol.transform.localScale = colScale;
            intCubeCol.GetComponent<BoxCollider>().material = physMaterial;
        }
    }
    
    // Create our 2nd Collider as Foundation
    public virtual void GenerateCollider2()
    {
        // Add Components
        collider2 = new GameObject();
        // Child of this segment, so it moves with the mountain and is destroyed in
        // DeactivateTerrain.
        collider2.transform.parent = this.transform;
        collider2.transform.localPosition = Vector3.zero;
        Mesh mesh = new Mesh();                                                                             // Create Mesh
        Vector3[] vertices = new Vector3[arrayLength * 2];                                                 // Create Vertices Array
        int[] triangles = new int[(arrayLength -1) * (2-1) * 6];                                      // Create Triangles Array
        Vector2[] uvMapping = new Vector2[arrayLength*2];                                              // Create UV Mapping Array

        // Draw a straight coulte
        int i = 0, j = 0;
        // Two rows: row 0 at y = -3000, row 1 on the ridge column, forming a vertical sheet under
        // the ridge edge.
        for(i = 0; i < arrayLength; i++)                                                                // all columns
        for(j = 0; j < 2; j++)                                                                           //all rows
        {
            if(j == 0)
                {
                    // x comes from column 0, which shares each row's x with every column; z comes
                    // from ridge column baseSideOffset.
                    vertices[i] = myMeshVertices[i];
                    vertices[i].z = myMeshVertices[baseSideOffset * arrayLength + i].z;
                    vertices[i].y = -3000;
                }
            else vertices[arrayLength+i] = myMeshVertices[baseSideOffset * arrayLength + i];
        }
                    
        // TRIANGLE MAPPING
        int counter = 0;
        // One strip of quads, two triangles per row pair, wound like the mountain mesh.
        for ( i = 0; i < arrayLength-1; i++)
            for ( j = 0; j < (2-1); j++)
            {
                triangles[counter++] = j * arrayLength + i;
                triangles[counter++] = (j+1) * arrayLength + i;
                triangles[counter++] = j * arrayLength + i+1;

                triangles[counter++] = (j+1) * arrayLength + i ;
                triangles[counter++] = (j+1) * arrayLength + i+1;
                triangles[counter++] = j * arrayLength + i+1;
            }

        //UV MAPPING INIT
        float deltaZUV = 1/((float)arrayLength-1);
        // v is 0 at the bottom row and 1 at the ridge row.
        float deltaYUV = 1;
        for(i = 0; i < arrayLength; i++)
            for(j = 0; j < 2; j++)
                uvMapping[j*arrayLength+i] = new Vector2(i*deltaZUV, j*deltaYUV);                                   // UV mapping

        // Ship Mesh to MeshFilter
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvMapping;
        mesh.RecalculateNormals();                                                                          // Reinitialize all vertices
        mesh.RecalculateBounds();

        (collider2.AddComponent(typeof(MeshFilter)) as MeshFilter).mesh = mesh;

        // Uses the mountain material and casts no shadows.
        MeshRenderer temp = (MeshRenderer)collider2.AddComponent(typeof(MeshRenderer));
		temp.material = MeshMaterial;
		temp.castShadows = false;

    }

    /// <summary>
    /// Builds a blend texture with a 3 by 6 pixel block per grid cell; alpha encodes how much of a
    /// second material shows.
    /// </summary>
    public virtual void CreateSecondBlendmap()
    {
        // create a texture to blend bewtween the terrain materials
        float xinit = 6.28f;
        float yinit= 0.58f;
        float levelinit = 8.319f;
        float factorinit = 1.04f;
        float ampinit = 0.09f;

        // 3 pixels per row and 6 per column, covering arrayWidth+2 columns.
        blendTexture = new Texture2D(arrayLength*3, (arrayWidth+2)*6);
        perlin = new Perlin();
        // Replaces the shared noise objects with fixed parameters for texture noise.
        fractal = new FractalNoise(yinit, xinit, levelinit, perlin);

        float temp = 0;
        float tempMontana = 0;
        int p, p2;          // loops
        int counter = 0;
        int counter2 = 0;
        Color c = new Color(1,1,1,1);
        float noiseLevel;
        for ( int i = 0; i < arrayLength; i++ )
        {
            for ( int j = 0; j < arrayWidth+2; j++)
            {
                // Noise Level
                if ( j >= baseSideOffset + 2 )          // Do it on Right Side Mountains
                {
                    // Height step from the previous column. Column baseSideOffset+2, the last
                    // ridge column, is also handled here.
                    tempMontana = UnityBuiltins.parseFloat((mountainData[i] as Array)[j].ToString()) - UnityBuiltins.parseFloat((mountainData[i] as Array)[j-1].ToString());     // calculate height diff

                    // Steps of 200 or more, or a NaN step, get a flat alpha of 0.6.
                    if ( !(Mathf.Abs(tempMontana) < 200) )
                    {
                        for( p = counter; p < counter + 3; p++ )
                        {
                            for( p2 = counter2; p2 < counter2 + 6; p2++)
                            {
                                c = new Color(1,1,1,0.6f);
                                blendTexture.SetPixel(p, p2, c);
                            }
                        }
                    }
                    else 
                    {
                        for( p = counter; p < counter + 3; p++ )
                        {
                            for( p2 = counter2; p2 < counter2 + 6; p2++)
                            {
                                temp = Time.deltaTime;
                                // Noise plus a ramp inside the block. A step of 100 adds
                                // 0.005*100*0.05 = 0.025 per pixel row, reaching 0.125 in the
                                // sixth.
                                noiseLevel = fractal.HybridMultifractal(p*ampinit + temp*0.6f, p2*ampinit + temp*0.6f ,factorinit) * 0.3f + 0.005f*Mathf.Abs(tempMontana)*0.05f*(p2-counter2);
                                c = new Color(1,1,1,noiseLevel);
                                blendTexture.SetPixel(p, p2, c);
                            }
                        }
                    }
                }
                else if ( j < baseSideOffset )            // Do it for left side 
                    for( p = counter; p < counter + 3; p++ )
                    {
                        for( p2 = counter2; p2 < counter2 + 6; p2++)
                        {
                                temp = Time.deltaTime;
                                // Left slope uses noise alone, with no height-step ramp.
                                noiseLevel = fractal.HybridMultifractal(p*ampinit + temp*0.6f, p2*ampinit + temp*0.6f ,factorinit) * 0.3f;
                                c = new Color(1,1,1,noiseLevel);                   // Stones
                                blendTexture.SetPixel(p, p2, c); 
                        }
                    }
                else
                {
                    for( p = counter; p < counter + 3; p++ )
                        for( p2 = counter2; p2 < counter2 + 6; p2++)
                        {
                            // Ridge columns baseSideOffset and baseSideOffset+1 get full alpha.
                            c = new Color(1,1,1,1);                       // Normal
                            blendTexture.SetPixel(p, p2, c);
                        }
                }
                // Block cursors: six pixels per column, three per row, with the column cursor
                // reset at each new row.
                counter2 += 6;
            }
            counter += 3;
            counter2 = 0;
        }
        
        blendTexture.Apply ();
        // SetPixel only changes the CPU copy; Apply above uploads it before the texture is bound.
        this.renderer.material.SetTexture("_BlendMap1", blendTexture);
    }

    // Create Texture for Trackmap to Outline the Ideal Racing Line
    public virtual void CreateTrackmap()
    {
        // Create new Texture
        trackTexture = new Texture2D(arrayLength, arrayWidth+2);                                    

        // SetPixels
        float deltaAlpha = 0;
        // One pixel per grid cell over arrayLength by arrayWidth+2.
        for(int i = 0; i < arrayLength; i++)
            for(int j = 0; j < arrayWidth + 2; j++)
            {
                deltaAlpha = 1;
                // Only the first two ridge columns become transparent, marking the track band.
                if(j == baseSideOffset || j == baseSideOffset + 1) deltaAlpha = 0;
                Color c = new Color(1,1,1, deltaAlpha);
                trackTexture.SetPixel(i,j,c);                        
            }
        // Uploads the pixel changes before the texture is bound to the material.
        trackTexture.Apply();

        // Put in TrackMap
        this.renderer.material.SetTexture("_TrackMap", trackTexture);
    }
}
