/*
 * Builds a wooden-looking track from the global track points in GUISettingss. It pads a smoothed
 * height profile with flat runs at both ends into a grid of five heights per position. From that
 * grid it makes two meshes: top and bottom strips on this object, and front and back sides on the
 * Track2 child. It also lays a row of tilted box colliders along the top front edge and stacks
 * support blocks and ramps under the Supports child. ActivateTerrain runs the steps in a fixed
 * order because each step reads fields the one before set: Create2DArray fills innerArray,
 * arrayLength and mountainData, PrepareTrack derives the lower edges, GenerateMesh fills
 * MeshVertices for GenerateCollider, and AddTrackPillars samples mountainData at the unsmoothed
 * point spacing. DeactivateTerrain clears meshes and colliders and restores sideOffset so the next
 * activation starts from the same settings.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class WoodTrack : MonoBehaviour {
	
	/// <summary>
	/// cubeCol is instantiated once per top-edge segment and must carry a BoxCollider; cubeElement
	/// is the stacked support block and needs a child named "Cube" with a renderer; rampElement is
	/// placed under steep stretches.
	/// </summary>
	public GameObject	cubeCol, cubeElement, rampElement;
	/// <summary>
	/// trackHeightOffset is added to the height when counting support floors; minRampHeight is the
	/// least blockSize*|slope| that counts as steep.
	/// </summary>
	public float		trackHeightOffset, minRampHeight;
	/// <summary>
	/// lineSmoothFactor is passed to Smoother.SmoothArray and sets the stride lineSmoothFactor+1
	/// between rows that line up with unsmoothed points; sideOffset is the number of flat padding
	/// rows at each end, widened in place by Create2DArray.
	/// </summary>
	public int			lineSmoothFactor, sideOffset;
	/// <summary>
	/// Index 1 textures the top and bottom strips; index 0 textures the side strips and the test
	/// cube.
	/// </summary>
	public Material[]	MeshMaterials;
	/// <summary>
	/// Assigned to every collider box made by GenerateCollider.
	/// </summary>
	public PhysicMaterial physMaterial;

	
	private GameObject	intCubeCol; // Helper var for instantiating the phys material
	/// <summary>
	/// Smoothed copy of the track points, set by Create2DArray and released at the end of
	/// ActivateTerrain, so the mesh methods only work inside that sequence.
	/// </summary>
	private Vector3[]	innerArray;
	private bool	    isActive;
	/// <summary>
	/// Padding rows added so that arrayLength-1 is a multiple of 4; see Create2DArray.
	/// </summary>
	private int			arrayOffset;
	private GameObject 	tempElement; 	// A temporary placeholder for instantiated cubes
	private int         numOfFloors;	// How many stories of supporting beams
	/// <summary>
	/// Vertical shift of the current support stack, recomputed for each column in AddTrackPillars.
	/// </summary>
	private float       rampOffset;
	/// <summary>
	/// AddTrackPillars works with the raw track points, so it uses this unwidened value rather than
	/// sideOffset.
	/// </summary>
	private float       origSideOffset;	// To make saving outer arrays easier

	/// <summary>
	/// Holds arrayLength rows of five boxed floats: 0 front lower edge, 1 front top, 2 back top, 3
	/// back lower edge, 4 a copy of 0 that closes the cross-section. Values are read back through
	/// ToString and parseFloat.
	/// </summary>
	private UnityScript.Lang.Array mountainData;
	private int arrayLength, arrayWidth;			// Width of array is 5 because theres 5 points for a track
	private GameObject supports, auxTrack;
	private Transform myColliderObj; //Container for Colliders
	/// <summary>
	/// Set once the Supports renderer has taken the block material, so that copy happens only once
	/// per component.
	/// </summary>
	private bool isMaterialAssigned;
	/// <summary>
	/// Holds the last vertices built, laid out as column*arrayLength+row; GenerateCollider reads
	/// them right after GenerateMesh, before GenerateMesh2 replaces them with an array of equal
	/// size and positions.
	/// </summary>
	private Vector3[] MeshVertices;
	/// <summary>
	/// True only after Create2DArray has widened sideOffset, so DeactivateTerrain restores it only
	/// then.
	/// </summary>
	private bool hasChanged;
	
	/// <summary>
	/// Must run before ActivateTerrain, which reads the MeshFilters created here on this object,
	/// Supports and Track2. origSideOffset is captured before any widening.
	/// </summary>
	public virtual void Start() {
		origSideOffset = sideOffset;

		gameObject.AddComponent(typeof(MeshFilter));
		gameObject.AddComponent("MeshRenderer"); 

		supports = new GameObject("Supports");
		supports.transform.parent = transform;
		supports.transform.localPosition = Vector3.zero;
		supports.AddComponent(typeof(MeshFilter));
		supports.AddComponent("MeshRenderer"); 

		auxTrack = new GameObject("Track2");
		auxTrack.transform.parent = transform;
		auxTrack.AddComponent(typeof(MeshFilter));
		auxTrack.AddComponent("MeshRenderer"); 
    }
	
    public virtual void ActivateTerrain()
    {
	    isActive = true;

	    Create2DArray();
		
		PrepareTrack();
		
		GenerateMesh();

		GenerateMesh2();

		AddTrackPillars();

		// After this, GenerateMesh and GenerateMesh2 cannot be called again until Create2DArray
		// has rebuilt innerArray.
		innerArray = null;
    }

	 public virtual void DeactivateTerrain() {
		 isActive = false;

		 // Undoes the widening from Create2DArray so every activation starts from the inspector
		 // value.
		 if (hasChanged) sideOffset = (int)origSideOffset;

		 hasChanged = false;

		 (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();
		 (auxTrack.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();
		 (supports.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();

		 // Objects tagged TerrainObject are removed wherever they are in the scene; the collider
		 // container is destroyed separately through its reference.
		 GameObject[] destroyMe =  GameObject.FindGameObjectsWithTag("TerrainObject");
		 for (int i = 0; i < destroyMe.Length; i++) Destroy(destroyMe[i]);
		 if (myColliderObj != null) Destroy(myColliderObj.gameObject);
     }
	
	/// <summary>
	/// Rows before sideOffset, and from arrayLength-sideOffset-arrayOffset-1 on, hold the first or
	/// last point height in all five columns. Middle rows put the smoothed height in columns 1 and
	/// 2 and leave 0 and 3 at zero for PrepareTrack.
	/// </summary>
	public virtual void Create2DArray() {
		
		var result = new UnityScript.Lang.Array();
		// Widens the flat run at each end to match the smoothed point spacing, e.g. sideOffset 3
		// with lineSmoothFactor 2 becomes 3 + 3*2 = 9, so row i*(lineSmoothFactor+1) stands at
		// unsmoothed point i, as AddTrackPillars reads it. This changes the field in place, so
		// DeactivateTerrain must restore it before the next activation or it would grow every
		// time.
		sideOffset += sideOffset * lineSmoothFactor;
		hasChanged = true;

		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);
		arrayLength = (innerArray.Length + sideOffset*2);
		arrayOffset = arrayLength % 4;				// arrayOffset is for supporting beams. They are added every 4th z position of terrain,
													// If its not there, offset the array to make changing terrain automatically resize (since arrays are from back position)
		if (arrayOffset > 0) arrayOffset = 4 - arrayOffset;
		
		// The pre-increment adds one more row before the sum, so arrayLength is always one past a
		// multiple of 4. Example: 20 smoothed points with sideOffset 9 give 38; 38%4=2, padding 2,
		// incremented to 3, arrayLength 41. A length already divisible by 4 still gains one row.
		arrayLength += ++arrayOffset;
		arrayWidth = 5;

		for (var x = 0; x < arrayLength; x++) {
			result[x] = new UnityScript.Lang.Array();
			for( var y = 0; y < arrayWidth; y++) {
                ((result[x] as UnityScript.Lang.Array)[y]) = 0f;     // Initial height width is 0f
                // In the example above the head is rows 0..8 and the tail rows 28..40. Middle rows
                // 9..27 therefore read smoothed points 0..18, and the last point appears only
                // through the tail.
                if (x < sideOffset)	{
					(result[x] as UnityScript.Lang.Array)[y] = innerArray[0].y;
				} else if (x >= arrayLength - sideOffset - arrayOffset - 1) {
					(result[x] as UnityScript.Lang.Array)[y] = innerArray[innerArray.Length-1].y;
				} else if (y == 1 || y == 2) {
					if (x >= sideOffset) (result[x] as UnityScript.Lang.Array)[y] = innerArray[x-sideOffset].y;
			    }
		    }
        }
		
		mountainData = result;
	}
	
	/// <summary>
	/// Hangs each lower edge 40 units below its top, padding rows included: column 0 from column 1,
	/// column 3 from column 2, and column 4 repeats column 0.
	/// </summary>
	public virtual void PrepareTrack() {		
		for (var i = 0; i < arrayLength; i++) {
			((mountainData[i] as UnityScript.Lang.Array)[0]) = UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[1]).ToString()) - 40;
			((mountainData[i] as UnityScript.Lang.Array)[3]) = UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[i] as UnityScript.Lang.Array)[2]).ToString()) - 40;
			((mountainData[i] as UnityScript.Lang.Array)[4]) = (mountainData[i] as UnityScript.Lang.Array)[0];
        }
	}

    /// <summary>
    /// Draws only the strips that start at odd columns, 1-2 (top) and 3-4 (bottom), using
    /// MeshMaterials[1]. GenerateMesh2 draws the other two strips from identical vertices.
    /// </summary>
    public virtual void GenerateMesh() {
	    Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		MeshVertices = new Vector3[arrayLength * arrayWidth];
		// Sized for four strips, which the two strips drawn fill exactly: 2 strips × 6 indices ×
		// (arrayLength-1) = (arrayLength-1)*4*3.
		int[] triangles = new int[(arrayLength-1)*(arrayWidth-1)*3];
		Vector2[] uv = new Vector2[arrayLength*arrayWidth];
		
		// Set all vertices positions
		var xx = innerArray[1].x - innerArray[0].x;
		// Row spacing comes from the first gap of the smoothed points, and every row is placed
		// evenly from there. startx puts row sideOffset exactly on the first point.
		var startx = innerArray[0].x - xx * sideOffset;
		// Columns 0, 1 and 4 sit at z = -lineWidth and columns 2 and 3 at +lineWidth, making the
		// track 2*lineWidth deep.
		float z = GUISettingss.lineWidth*-1;
		
		for (var x = 0; x < arrayLength; x++) {
			for (var y = 0; y < arrayWidth; y++) {
			    if (y < 2 || y == 4) {
				    MeshVertices[y*arrayLength+x] = new Vector3(startx+x*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[x] as UnityScript.Lang.Array)[y]).ToString()), z);
			    } else {
				    MeshVertices[y*arrayLength+x] = new Vector3(startx+x*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[x] as UnityScript.Lang.Array)[y]).ToString()), z+GUISettingss.lineWidth*2);
			    }
		    }
        }

		// Set all mesh triangles
		int vertCounter = 0;
		for (var w = 0; w < arrayLength-1; w++) {
			for (var h = 0; h < arrayWidth-1; h++) {
				// Column 4 repeats column 0's positions, so the strip starting at h=3 joins the
				// back lower edge to the front lower edge.
				if (h%2 == 0) continue;
				
				triangles[vertCounter++] = h * arrayLength + w;
				triangles[vertCounter++] = (h + 1) * arrayLength + w;
				triangles[vertCounter++] = h * arrayLength + w + 1;
					
				triangles[vertCounter++] = (h + 1) * arrayLength + w;
				triangles[vertCounter++] = (h + 1) * arrayLength + w + 1;
				triangles[vertCounter++] = h * arrayLength + w + 1;
            }
        }
		
		// Set all Texture coorsinates (UV)	
		var uvArrayUO = 1f/(arrayLength-1);
		// u runs from 0 to 1 along the track and v steps 0.25 per column; arrayLength 41 gives a u
		// step of 1/40.
		var uvArrayVO = 1f/(arrayWidth-1);
		for (var u = 0; u < arrayLength; u++) {
			for (var v = 0; v < arrayWidth; v++) {
				uv[v*arrayLength+u] = new Vector2(u*uvArrayUO, v*uvArrayVO);
		    }
        }
		
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.vertices = MeshVertices;
		mesh.triangles = triangles;
		renderer.material = MeshMaterials[1];
		mesh.uv = uv;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		// Must run here, while MeshVertices still holds this mesh's vertices.
		GenerateCollider();

    }


	/// <summary>
	/// Repeats the vertex and UV setup on Track2 but draws the strips at even columns: 0-1 (front
	/// face) and 2-3 (back face), using MeshMaterials[0]. No collider is made for it.
	/// </summary>
	public virtual void GenerateMesh2() {
	    Mesh mesh = (auxTrack.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		
		MeshVertices = new Vector3[arrayLength * arrayWidth];
		int[] triangles = new int[(arrayLength-1)*(arrayWidth-1)*3];
		Vector2[] uv = new Vector2[arrayLength*arrayWidth];
		
		// Set all vertices positions
		var xx = innerArray[1].x - innerArray[0].x;
		var startx = innerArray[0].x - xx * sideOffset;
		float z = GUISettingss.lineWidth*-1;
		
		for (var x = 0; x < arrayLength; x++) {
			for (var y = 0; y < arrayWidth; y++) {
			    if (y < 2 || y == 4) {
				    MeshVertices[y*arrayLength+x] = new Vector3(startx+x*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[x] as UnityScript.Lang.Array)[y]).ToString()), z);
			    } else {
				    MeshVertices[y*arrayLength+x] = new Vector3(startx+x*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[x] as UnityScript.Lang.Array)[y]).ToString()), z+GUISettingss.lineWidth*2);
			    }
		    }
        }

		// Set all mesh triangles
		int vertCounter = 0;
		for (var w = 0; w < arrayLength-1; w++) {
			for (var h = 0; h < arrayWidth-1; h++) {
				if (h%2 != 0) continue;
				
				triangles[vertCounter++] = h * arrayLength + w;
				triangles[vertCounter++] = (h + 1) * arrayLength + w;
				triangles[vertCounter++] = h * arrayLength + w + 1;
					
				triangles[vertCounter++] = (h + 1) * arrayLength + w;
				triangles[vertCounter++] = (h + 1) * arrayLength + w + 1;
				triangles[vertCounter++] = h * arrayLength + w + 1;
            }
        }
		
		// Set all Texture coorsinates (UV)	
		var uvArrayUO = 1f/(arrayLength-1);
		var uvArrayVO = 1f/(arrayWidth-1);
		for (var u = 0; u < arrayLength; u++) {
			for (var v = 0; v < arrayWidth; v++) {
				uv[v*arrayLength+u] = new Vector2(u*uvArrayUO, v*uvArrayVO);
		    }
        }
		
		mesh.vertices = MeshVertices;
		mesh.triangles = triangles;
		(auxTrack.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = MeshMaterials[0];
		mesh.uv = uv;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

    }

	/// <summary>
	/// Lays one box along each segment of the top front edge (vertex column 1, indices
	/// arrayLength+i), giving arrayLength-1 boxes under a new ColliderContainer per call.
	/// </summary>
	public virtual void GenerateCollider() {
        Vector3 startPoint = new Vector3();
		Vector3 endPoint = new Vector3();
		Vector3 midPoint = new Vector3();
		float angle;
		float dist;
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent; // So it wouldnt move alongside the parent track
		// The vertex coordinates are used directly as world positions under this container at the
		// origin.
		myColliderObj.position = Vector3.zero;
		for (var i = 0; i < arrayLength-1; i++) {
			startPoint = MeshVertices[arrayLength+i];
			endPoint = MeshVertices[arrayLength+i+1];
			midPoint = endPoint - startPoint;
			// Length is taken before z is altered, so it is the true segment length used for the
			// box's x scale.
			dist = midPoint.magnitude;
			// The z value only feeds the midpoint step below, which puts each box centre 100 units
			// past the front edge; atan2 ignores z. Example: a segment rising 10 over 20 gives
			// about 26.6 degrees about z.
			midPoint.z = 200;
			angle = 180/Mathf.PI * Mathf.Atan2(midPoint.y,midPoint.x);
			
			
			midPoint = startPoint + midPoint * 0.5f;
			intCubeCol = Instantiate(cubeCol, midPoint, Quaternion.Euler(0,0,angle)) as GameObject;
			// Moves the box 12.5 units along its own tilted up axis, downward and perpendicular to
			// the segment.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up*12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			// Stretches the box along its local x to the segment length; y and z keep the prefab's
			// scale.
			intCubeCol.transform.localScale = new Vector3(dist, intCubeCol.transform.localScale.y, intCubeCol.transform.localScale.z);
			(intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
		}
	}

	/// <summary>
	/// Places supports every fourth unsmoothed point. It reads mountainData at row
	/// i*(lineSmoothFactor+1), which the widened sideOffset lines up with point i, and places them
	/// using raw point spacing and origSideOffset.
	/// </summary>
	public virtual void AddTrackPillars() {
		float slopeAverage = 0;		// For calculating wether the block is by a slope
		float y = 0;
		
		var xx = GUISettingss.currentTrackPoints[1].x - GUISettingss.currentTrackPoints[0].x;
		var startx = GUISettingss.currentTrackPoints[0].x - xx * origSideOffset;
		bool slopeIsChanging;
		// Column count in unsmoothed units, padding included.
		var ax = (int)(GUISettingss.currentTrackPoints.Length + origSideOffset*2);
		var smoothFact = lineSmoothFactor+1;
		
		var i = 0; var k = 0;
		// Mini blocks are for supporting the big ramps
		for (i = 2; i < ax-2; i+= 4) {	// Important: length - 2 because there is no calc for last elements

			// Height change over four raw steps divided by five spacings; a rise of 100 with xx 20
			// gives 100/100 = 1.
			slopeAverage = (UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i+2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString())-UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i-2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()))/(xx*5);
			// The cast truncates toward zero, so a sum under one blockSize, or a negative sum,
			// leaves the floor loop empty.
			numOfFloors = (int)((UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i*smoothFact)] as UnityScript.Lang.Array)[1]).ToString()) + GUISettingss.maxLineHeight + trackHeightOffset) / GUISettingss.blockSize);
			slopeIsChanging = IsSlopeChanging(i);

			// Steep example: blockSize 100 and slope 0.5 give 50. If minRampHeight allows it,
			// rampOffset is -50 and y = -5+30 = 25. The ramp is scaled 115 high and y becomes
			// 34.5, so blocks start at h-34.5-50.
			if (GUISettingss.blockSize * Mathf.Abs(slopeAverage) >= minRampHeight) {
				
				rampOffset = -GUISettingss.blockSize * Mathf.Abs(slopeAverage);
				y = (rampOffset * 0.1f) + 30;
				
				// Column i==10 never gets a ramp and keeps the rampOffset and y just computed.
				// Other columns where the slope bends get no ramp either and use rampOffset 0 with
				// y 120.
				if (i != 10 && !slopeIsChanging) {
					tempElement = Instantiate(rampElement, new Vector3(startx+i*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(i*smoothFact)] as UnityScript.Lang.Array)[1]).ToString())-y, 0), Quaternion.identity) as GameObject;
					tempElement.transform.parent = supports.transform;
					// On descents and flat stretches the ramp is turned 180 degrees about y.
					if (slopeAverage <= 0) tempElement.transform.eulerAngles = new Vector3(tempElement.transform.eulerAngles.x, 180, tempElement.transform.eulerAngles.z);
					tempElement.transform.localScale = new Vector3(160, 230*Mathf.Abs(slopeAverage), 150);
					y = tempElement.transform.localScale.y*0.3f;
				} else {
					if (i != 10) {
						if (slopeIsChanging){
							rampOffset = 0;
							y = 120;
						}
					}
				}
			} else {
				// Shallow case: the first block sits at h-11-15, or at h-130-15 where the slope
				// bends.
				rampOffset = -15;
				y = (slopeIsChanging)? 130:11;
			}
			
			
			for (k = 0; k < numOfFloors; k++) {
				// Stacks downward one blockSize per floor from the offset top position; z is
				// always 0.
				tempElement = Instantiate(cubeElement, new Vector3(startx+i*xx, UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[i*smoothFact] as UnityScript.Lang.Array)[1]).ToString())-y+rampOffset - GUISettingss.blockSize*k, 0), Quaternion.identity) as GameObject;
				tempElement.transform.localScale = new Vector3(160, 160, 150);
				tempElement.transform.parent = supports.transform;
				// The Supports renderer takes the block child's material from the first block
				// placed.
				if (!isMaterialAssigned) {
					supports.renderer.material = tempElement.transform.Find("Cube").renderer.material;
					isMaterialAssigned = true;
				}
			}
		}
    }

	/// <summary>
	/// Compares the heights at raw points pos-2..pos+2 and returns false when they never rise or
	/// never fall, true otherwise. Examples: 5,4,4,3,1 gives false, 1,3,2,4,5 gives true, and all
	/// equal gives false. pos must be at least 2.
	/// </summary>
	public virtual bool IsSlopeChanging(int pos) {
		var smoothFact = lineSmoothFactor+1;
		return (UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) >= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
						   UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) >= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[pos*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
						   UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[pos*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) >= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
						   UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) >= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString())) ? false :
							(UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) <= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
							UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos-1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) <= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[pos*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
							UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[pos*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) <= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) &&
							UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+1)*smoothFact] as UnityScript.Lang.Array)[1]).ToString()) <= UnityScript.Lang.UnityBuiltins.parseFloat(((mountainData[(pos+2)*smoothFact] as UnityScript.Lang.Array)[1]).ToString())) ? false : true;
	}


	/// <summary>
	/// Combines every MeshFilter under Supports into one mesh in world coordinates on Supports' own
	/// filter, hiding the individual renderers.
	/// </summary>
	public virtual void MergeMeshes() {
		// GetComponentsInChildren includes Supports itself, so the loop also disables its
		// renderer; the last step turns it back on.
		var meshFilters = supports.gameObject.GetComponentsInChildren(typeof(MeshFilter));	
		var combineInstances = new UnityScript.Lang.Array();

		for (var i = 0; i < meshFilters.Length; i++) {
			CombineInstance combine = new CombineInstance();
			combine.mesh = (meshFilters[i] as MeshFilter).sharedMesh;
			combine.transform = (meshFilters[i] as MeshFilter).transform.localToWorldMatrix;
			combineInstances.Push(combine);
			(meshFilters[i] as MeshFilter).renderer.enabled = false;
		}

		// CombineMeshes needs a typed CombineInstance array, so the untyped list is converted
		// first.
		var combine2 = (combineInstances.ToBuiltin(typeof(CombineInstance)) as CombineInstance[]);
		(supports.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = new Mesh();
		(supports.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.CombineMeshes(combine2);
		supports.renderer.enabled = true;
	}

	/// <summary>
	/// Builds a standalone 400-unit cube centred on the origin, rotated 45 degrees about x and y
	/// and using MeshMaterials[0]. Its local MeshVertices hides the field, which stays untouched.
	/// </summary>
	public virtual void MakeTestCube() {
		var G = new GameObject("TestCube");
        int i = 0;

        Vector3[] MeshVertices = new Vector3[8];
        MeshVertices[0] = new Vector3(-200, -200, -200);
        MeshVertices[1] = new Vector3(200, -200, -200);
        MeshVertices[2] = new Vector3(-200, 200, -200);
        MeshVertices[3] = new Vector3(200, 200, -200);
        MeshVertices[4] = new Vector3(-200, 200, 200);
        MeshVertices[5] = new Vector3(200, 200, 200);
        MeshVertices[6] = new Vector3(-200, -200, 200);
        MeshVertices[7] = new Vector3(200, -200, 200);

        int[] MeshTriangles = new int[36];
        int k = 0;
        // Each pass builds one face from vertices i..i+3: i=0 makes the z=-200 face, 2 the y=200
        // face and 4 the z=200 face. The loop leaves i at 6.
        for (i = 0; i < 5; i += 2)
        {
            MeshTriangles[k++] = i;
            MeshTriangles[k++] = i + 3;
            MeshTriangles[k++] = i + 1;

            MeshTriangles[k++] = i;
            MeshTriangles[k++] = i + 2;
            MeshTriangles[k++] = i + 3;
        }

        // With i at 6, these two triangles close the y=-200 face from vertices 6, 7, 0 and 1.
        MeshTriangles[k++] = i;
        MeshTriangles[k++] = 1;
        MeshTriangles[k++] = i + 1;

        MeshTriangles[k++] = i;
        MeshTriangles[k++] = 0;
        MeshTriangles[k++] = 1;

        // The x=-200 face, then the x=200 face, completing 36 indices for 12 triangles.
        MeshTriangles[k++] = 0;
        MeshTriangles[k++] = 4;
        MeshTriangles[k++] = 2;

        MeshTriangles[k++] = 0;
        MeshTriangles[k++] = 6;
        MeshTriangles[k++] = 4;

        MeshTriangles[k++] = 1;
        MeshTriangles[k++] = 3;
        MeshTriangles[k++] = 5;

        MeshTriangles[k++] = 1;
        MeshTriangles[k++] = 5;
        MeshTriangles[k++] = 7;

        Vector2[] MeshUVs = new Vector2[8];
        // UVs lie on the diagonal from 0 to 7/8, one step of 1/8 per vertex.
        for (i = 0; i < 8; i++) MeshUVs[i] = new Vector2((float)i / 8, (float)i / 8);

        Mesh m = new Mesh();
        m.vertices = MeshVertices;
        m.triangles = MeshTriangles;
        m.uv = MeshUVs;

        MeshFilter filter = G.AddComponent(typeof(MeshFilter)) as MeshFilter;
        filter.mesh = m;

        MeshRenderer renderer = G.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        renderer.material = MeshMaterials[0];

        G.transform.rotation = Quaternion.Euler(45, 45, 0);
	}
}
