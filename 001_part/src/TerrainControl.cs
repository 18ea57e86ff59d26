/*
 * Switches the scene between four terrain objects, each driven by its own component type, and
 * dresses the chosen one with a skybox, optional night light posts, start and end markers, and
 * birds. ActivateTerrain deactivates all four, settles on an index, activates that terrain and
 * stores the index in currentIndex. ReloadTerrain and the getters then read currentIndex to
 * rebuild the same terrain or to return its per-terrain assets.
 */
using System;
using UnityEngine;
[Serializable]
public class TerrainControl : MonoBehaviour
{
	public GameObject starterPoint;
	public GameObject enderPoint;

	public GameObject[] terrains;
	public Transform lightPost;
	public float postHeight;

	public int numOfPosts;

	public Material[] skyboxes;
	public AudioClip[] obstacleSounds;
	public Texture2D[] imagesTerrain;
	public GameObject[] obstaclesTerrain;
	public Material[] obstaclesMaterials;
	public Material[] postMaterials;
	public GameObject[] birds;
	public GameObject[] winds;

	/// <summary>
	/// Set only when ActivateTerrain accepts an index below terrains.Length; the getters use it to
	/// index the per-terrain arrays.
	/// </summary>
	private int currentIndex;

	private string startPointName = "StartGoal";
	private string endPointName = "EndGoal";

	public virtual void Start()
	{
		// Turns on the wind object for the terrain chosen in settings, indexed directly by
		// GUISettingss.selectedTerrain.
		winds[GUISettingss.selectedTerrain].active=true;
	}

	public virtual void ActivateTerrain( int index  )
	{
		( ( MountainChain ) terrains[0].GetComponent( typeof( MountainChain ) ) ).DeactivateTerrain();

		( ( DesertDunes ) terrains[1].GetComponent( typeof( DesertDunes ) ) ).DeactivateTerrain();

		( ( MountainPath ) terrains[2].GetComponent( typeof( MountainPath ) ) ).DeactivateTerrain();

		( ( WoodTrack ) terrains[3].GetComponent( typeof( WoodTrack ) ) ).DeactivateTerrain();

		if ( Application.loadedLevelName == "Game" )
		{
			// In the Game level, if either the stored selection or the requested index falls
			// outside terrains, a random index from 0 up to Length - 1 replaces the request.
			if ( GUISettingss.selectedTerrain >= terrains.Length || index < 0 || index >= terrains.Length )
			{
				index = UnityEngine.Random.Range( 0, terrains.Length );
			}
		}

		// On the first activation in the Game level, the settings selection wins over both the
		// request and any random pick.
		if ( Application.loadedLevelName == "Game" && GUISettingss.firstTime && GUISettingss.selectedTerrain < terrains.Length )
		{
			index = GUISettingss.selectedTerrain;
		}
			
		// An index at or above terrains.Length skips all scene setup, but firstTime is still
		// cleared below.
		if ( index < terrains.Length )
		{
			GameObject[] _tree = GameObject.FindGameObjectsWithTag( "Tree" );
			foreach ( GameObject tree in _tree )
			{
				GameObject.Destroy( tree );
			}


			// Indexes 0 to 2 map to fixed component types, and any other index reaching this point
			// is handled as a WoodTrack.
			if ( index == 0 )
			{

				( ( MountainChain ) terrains[index].GetComponent( typeof( MountainChain ) ) ).ActivateTerrain();
			}
			else if ( index == 1 )
			{

				( ( DesertDunes ) terrains[index].GetComponent( typeof( DesertDunes ) ) ).ActivateTerrain();
			}
			else if ( index == 2 )
			{

				( ( MountainPath ) terrains[index].GetComponent( typeof( MountainPath ) ) ).ActivateTerrain();
			}
			else
			{

				( ( WoodTrack ) terrains[index].GetComponent( typeof( WoodTrack ) ) ).ActivateTerrain();
			}



			if ( Application.loadedLevelName == "Game" && GUISettingss.nightMode )
			{
				// Night skyboxes sit four places after the day ones, so index 1 uses skyboxes[5].
				RenderSettings.skybox = skyboxes[index + 4];
				Transform _lp = null;

				// Posts are spread evenly along the track's x span: a track from x 0 to 1000 with
				// 4 posts gives _d = 200, placing posts at x 200, 400, 600 and 800, all at z 150.
				float _d = ( GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1].x - GUISettingss.currentTrackPoints[0].x ) / ( float )( numOfPosts + 1 );

				Vector3 _p = new Vector3( _d + GUISettingss.currentTrackPoints[0].x, 0, 150 );

				// Integer step through the track points that sets each post's height: 50 points
				// and 4 posts give _inc = 10, so the posts use points 10, 20, 30 and 40.
				int _inc = GUISettingss.currentTrackPoints.Length / (numOfPosts + 1);

				int _ind = _inc;
				
				for ( int i = 0; i < numOfPosts; i++ )
				{
					_p.y = GUISettingss.currentTrackPoints[_ind].y + postHeight;
					_lp = Instantiate( lightPost, _p, Quaternion.identity ) as Transform;
					_lp.Find( "Farol" ).gameObject.renderer.material = obstaclesMaterials[index];
					_lp.Find( "Column" ).gameObject.renderer.material = postMaterials[index];
					
					_p.x = _p.x + _d;
					_ind += _inc;
				}
			}
			else
			{
				RenderSettings.skybox = skyboxes[index];
			}
					
			
			currentIndex = index;
			// The StartPoint and EndPoint scene objects only supply positions, and their renderers
			// are hidden once the markers are spawned.
			GameObject _startPointDef = GameObject.Find( "StartPoint" );
			GameObject _endPointDef = GameObject.Find( "EndPoint" );
		
			// Removes markers left by an earlier activation, so repeated calls do not stack copies
			// with the same name.
			GameObject.Destroy( GameObject.Find( startPointName ) );
			GameObject.Destroy( GameObject.Find( endPointName ) );
			GameObject _point;
			
			_point = ( GameObject ) Instantiate( starterPoint, _startPointDef.transform.position, Quaternion.identity );
			_point.name = startPointName;
			_startPointDef.renderer.enabled=false;

			// The start marker is moved 100 units left of its placeholder, and the end marker is
			// later moved 100 units right of its own.
			float _x = _point.transform.position.x - 100;
			Vector3 _p2 = _point.transform.position;

			_p2.x = _x;
			_point.transform.position = _p2;


			_point = ( GameObject ) Instantiate( enderPoint, _endPointDef.transform.position, Quaternion.identity );
			_point.name=endPointName;
			
			float _x2 = _point.transform.position.x + 100;
			Vector3 _p3 = _point.transform.position;
			
			_p3.x = _x2;
			_point.transform.position = _p3;
			
		
			_endPointDef.renderer.enabled=false;

			
			// Existing birds are always cleared, but new ones are spawned only in the Game level
			// when fasterRender is off.
			GameObject[] _birds = GameObject.FindGameObjectsWithTag( "Bird" );

			foreach ( GameObject bird in _birds )
			{
				GameObject.Destroy( bird );
			}

			
			if ( !GUISettingss.fasterRender && Application.loadedLevelName == "Game" )
			{
				// The integer Random.Range excludes its upper bound, giving 10 to 29 birds.
				int _nb = UnityEngine.Random.Range( 10, 30 );
				
				for ( int i = 0; i < _nb; i++ )
				{
					GameObject _b = ( GameObject ) Instantiate( birds[index], new Vector3( UnityEngine.Random.Range( -GUISettingss.birdLimitX * 0.8f, GUISettingss.birdLimitX * 0.8f ), GUISettingss.birdLimitY * 1.5f, UnityEngine.Random.Range( -GUISettingss.birdLimitZ * 0.7f, GUISettingss.birdLimitZ * 0.7f ) ), Quaternion.identity );
					
					// Only the first bird keeps its AudioSource, so the flock makes a single
					// sound.
					if ( i > 0 )
					{
						AudioSource _as = ( AudioSource ) _b.GetComponentInChildren( typeof( AudioSource ) );
						GameObject.Destroy( _as );
					}
				}
			}
		}

		GUISettingss.firstTime = false;
	}

	public virtual void ReloadTerrain()
	{
		// Rebuilds only the current terrain and its skybox; posts, markers and birds are left as
		// they are.
		if ( currentIndex == 0 )
		{
			( ( MountainChain ) terrains[currentIndex].GetComponent( typeof( MountainChain ) ) ).DeactivateTerrain();

			( ( MountainChain ) terrains[currentIndex].GetComponent( typeof( MountainChain ) ) ).ActivateTerrain();
		}
		else if ( currentIndex == 1 )
		{
			( ( DesertDunes ) terrains[currentIndex].GetComponent( typeof( DesertDunes ) ) ).DeactivateTerrain();

			( ( DesertDunes ) terrains[currentIndex].GetComponent( typeof( DesertDunes ) ) ).ActivateTerrain();
		}
		else if ( currentIndex == 2 )
		{

			( ( MountainPath ) terrains[currentIndex].GetComponent( typeof( MountainPath ) ) ).DeactivateTerrain();

			( ( MountainPath ) terrains[currentIndex].GetComponent( typeof( MountainPath ) ) ).ActivateTerrain();
		}
		else
		{
			( ( WoodTrack ) terrains[currentIndex].GetComponent( typeof( WoodTrack ) ) ).DeactivateTerrain();

			( ( WoodTrack ) terrains[currentIndex].GetComponent( typeof( WoodTrack ) ) ).ActivateTerrain();
		}
		
		// The night skybox in a night game, as ActivateTerrain sets it.
		RenderSettings.skybox = skyboxes[( Application.loadedLevelName == "Game" && GUISettingss.nightMode ) ? currentIndex + 4 : currentIndex];
	}

	public virtual Texture2D[] GetTerrainImages()
	{
		return imagesTerrain;
	}

	public virtual GameObject[] GetTerrainObjects()
	{
		return obstaclesTerrain;
	}

	public virtual Material GetMaterial()
	{
		return obstaclesMaterials[currentIndex];
	}

	public virtual int GetTerrainIndex()
	{
		return currentIndex;
	}

	public virtual AudioClip GetObstacleSound()
	{

		return obstacleSounds[currentIndex];

	}
}
