// The host's part of the example player: the scene builders. Each builder creates the objects that a
// Unity scene file would hold for the game's code (names, children, tags, components and inspector
// values), with blank placeholder art and short placeholder audio clips, and the templates (prefabs)
// that the code instantiates. No game logic lives here.
using System;
using System.IO;
using UnityEngine;

public static class Scenes
{
	static string tracksFolder;

	/// <summary>
	/// Registers the builders of the scenes the code loads. tracksDir holds the bundled track
	/// files (*.trk) that Splash installs.
	/// </summary>
	public static void RegisterAll(string tracksDir)
	{
		tracksFolder = tracksDir;
		Host.RegisterScene("Splash", BuildSplash);
		Host.RegisterScene("Settings", BuildSettings);
		Host.RegisterScene("Game", BuildGame);
		Host.RegisterScene("Editor", BuildEditor);
		Host.RegisterScene("About", BuildAbout);
	}

	// ------------------------------------------------------------------ scenes

	public static void BuildSplash()
	{
		MainCamera();

		Splash splash = Add<Splash>(Obj("Splash"));
		splash.tracks = LoadTracks(tracksFolder);

		GameObject music = Obj("BackgroundMusic");
		Add<AudioSource>(music);
		BackgroundMusic backgroundMusic = Add<BackgroundMusic>(music);
		backgroundMusic.songs = new AudioClip[] { Clip("Song1", 10), Clip("Song2", 10), Clip("Song3", 10) };
	}

	public static void BuildSettings()
	{
		MainCamera();

		// GUISettingss sends "LoadScene" to its own object, which GUINavegation answers.
		GameObject gui = Obj("GUI");
		GUISettingss settings = Add<GUISettingss>(gui);
		settings.skintop = Skin("SkinTop");
		settings.skinmiddle = Skin("SkinMiddle");
		settings.skinbottom = Skin("SkinBottom");
		settings.skinrest = Skin("SkinRest");
		settings.skinleft = Skin("SkinLeft");
		settings.skincenter = Skin("SkinCenter");
		settings.skinright = Skin("SkinRight");
		settings.skinImage = Skin("SkinImage");
		settings.skinArrowLeft = Skin("SkinArrowLeft");
		settings.skinArrowRight = Skin("SkinArrowRight");
		settings.emptySkin = Skin("EmptySkin");
		settings.skintitle = Skin("SkinTitle");
		settings.noImage = Tex("NoImage", 200, 150);
		settings.loadingImage = Tex("LoadingImage", 200, 150);
		settings.restrictedImage = Tex("RestrictedImage", 200, 150);
		// Its pixels are copied into the 200x150 preview at 179,129, so it is 20x20.
		settings.checkedImage = Tex("CheckedImage", 20, 20);
		settings.rendTexture = RenderTex("PilotRender");
		settings.rendTexture2 = RenderTex("PilotRender2");
		settings.skinleftPS3 = Skin("SkinLeftPS3");
		settings.skincenterPS3 = Skin("SkinCenterPS3");
		settings.skinrightPS3 = Skin("SkinRightPS3");
		settings.skintopPS3 = Skin("SkinTopPS3");
		settings.skinmiddlePS3 = Skin("SkinMiddlePS3");
		settings.skinbottomPS3 = Skin("SkinBottomPS3");
		settings.skinrestPS3 = Skin("SkinRestPS3");
		settings.skinTracksPS3 = Skin("SkinTracksPS3");
		settings.frameImage = Tex("FrameImage", 220, 200);
		settings.emptystar = Tex("EmptyStar", 16, 16);
		settings.halfstar = Tex("HalfStar", 16, 16);
		settings.fullstar = Tex("FullStar", 16, 16);
		settings.stars = Stars(settings.emptystar);
		NavigationBar(gui);

		GameObject mouse = Obj("Mouse");
		Add<GUIMouse>(mouse).cursor = Tex("Cursor", 32, 32);

		// The ad goes on the second material of the board's renderer.
		GameObject adBoard = Obj("AdBoard", null, new Vector3(0, 0, 500));
		Add<MeshFilter>(adBoard);
		MeshRenderer adRenderer = Add<MeshRenderer>(adBoard);
		adRenderer.materials = new Material[] { Mat("AdFrame"), Mat("AdImage") };
		Add<AdLoader>(adBoard);
	}

	public static void BuildEditor()
	{
		MainCamera();
		NavigationBar(Obj("GUI"));
	}

	public static void BuildAbout()
	{
		MainCamera();
		GameObject gui = Obj("GUI");
		GUIAbout about = Add<GUIAbout>(gui);
		about.CustomText = Style("CustomText");
		about.TitleText = Style("TitleText");
		about.quabeTixLogo = Tex("StudioLogo", 256, 256);
		about.GameLogo = Tex("GameLogo", 256, 256);
		about.skinrest = Skin("SkinRest");
		NavigationBar(gui);
	}

	public static void BuildGame()
	{
		// The camera's AudioSource is the replay music that Recorder starts and stops.
		GameObject camera = MainCamera();
		camera.transform.position = new Vector3(-2000, 300, -1500);
		AudioSource cameraAudio = Add<AudioSource>(camera);
		cameraAudio.clip = Clip("ReplayMusic", 20);
		Add<ListenerController>(camera);

		// Placeholders that LevelControl moves to the track's ends; TerrainControl hides their
		// renderers and puts the goals beside them.
		Add<MeshRenderer>(Obj("StartPoint"));
		Add<MeshRenderer>(Obj("EndPoint"));

		Recorder recorder = Add<Recorder>(Obj("Recorder"));
		recorder.bikes = new GameObject[] {
			StaticBike("Moto_Static", false), StaticBike("Moto_Static", false),
			StaticBike("Moto_StaticGH", true), StaticBike("Moto_StaticGH", true) };
		recorder.timeLimit = 0;
		Add<RecordedInstancer>(recorder.gameObject);

		// Three kinds of firework: the replay spawns the silent one, or the one with sound when
		// the replay plays sound; the bike spawns the one with sound.
		Transform[] fireworkSimple = new Transform[3];
		Transform[] fireworkComplete = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			fireworkSimple[i] = Firework("FireworkSimple" + i, (sbyte)i, false).transform;
			fireworkComplete[i] = Firework("FireworkComplete" + i, (sbyte)i, true).transform;
		}
		RecordedFirework recordedFirework = Add<RecordedFirework>(Obj("RecordedFirework"));
		recordedFirework.FireworkSimple = fireworkSimple;
		recordedFirework.FireworkComplete = fireworkComplete;

		TerrainControl terrainControl = Terrains();

		GameObject manager = Obj("Manager");
		LevelControl levelControl = Add<LevelControl>(manager);
		levelControl.bike = Bike(fireworkComplete);
		levelControl.terrainControl = terrainControl;
		GameGUI gameGUI = Add<GameGUI>(manager);
		gameGUI.timerStyle = Style("TimerStyle");
		gameGUI.timerStyle2 = Style("TimerStyle2");
		gameGUI.timerStyleHD = Style("TimerStyleHD");
		gameGUI.timerStyle2HD = Style("TimerStyle2HD");
		gameGUI.trackStyle = Style("TrackStyle");
		gameGUI.trackStyleHD = Style("TrackStyleHD");
		gameGUI.leftSkin = Skin("SkinLeft");
		gameGUI.centralSkin = Skin("SkinCenter");
		gameGUI.rightSkin = Skin("SkinRight");
		gameGUI.aloneSkin = Skin("SkinAlone");
		gameGUI.normalSkin = Skin("SkinNormal");
		gameGUI.windowSkin = Skin("SkinWindow");
		gameGUI.emptySkin = Skin("EmptySkin");
		gameGUI.emptySkinPS3 = Skin("EmptySkinPS3");
		gameGUI.messageSTyle = Style("MessageStyle");
		gameGUI.messageSTylePS3 = Style("MessageStylePS3");
		gameGUI.messageBlackPS3 = Style("MessageBlackPS3");
		gameGUI.instructionsImage = Tex("Instructions", 800, 480);
		gameGUI.instructionsPS3 = Tex("InstructionsPS3", 800, 480);
		gameGUI.playbackImgs = new Texture2D[] { Tex("Play", 60, 30), Tex("Pause", 60, 30), Tex("Stop", 60, 30) };
		gameGUI.leftSkinPS3 = Skin("SkinLeftPS3");
		gameGUI.centralSkinPS3 = Skin("SkinCenterPS3");
		gameGUI.rightSkinPS3 = Skin("SkinRightPS3");
		gameGUI.navObject = manager;
		gameGUI.emptystar = Tex("EmptyStar", 30, 30);
		gameGUI.halfstar = Tex("HalfStar", 30, 30);
		gameGUI.fullstar = Tex("FullStar", 30, 30);
		gameGUI.emptystarY = Tex("EmptyStarY", 30, 30);
		gameGUI.halfstarY = Tex("HalfStarY", 30, 30);
		gameGUI.fullstarY = Tex("FullStarY", 30, 30);
		gameGUI.stars = Stars(gameGUI.emptystar);
		gameGUI.logoMini = Tex("LogoMini", 168, 60);
		NavigationBar(manager);
		// The video plugin is only switched on in a macOS player; a disabled placeholder stands
		// in for it.
		RecordedInstancer plugin = Add<RecordedInstancer>(manager);
		plugin.enabled = false;
		Add<VideoControl>(manager).macPlugin = plugin;
	}

	// ------------------------------------------------------------------ shared scene parts

	/// <summary>The camera that Camera.main finds.</summary>
	static GameObject MainCamera()
	{
		GameObject camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		return camera;
	}

	/// <summary>GUINavegation with its skins, on the given object.</summary>
	static GUINavegation NavigationBar(GameObject go)
	{
		GUINavegation nav = Add<GUINavegation>(go);
		nav.skinleft = Skin("NavLeft");
		nav.skincenter = Skin("NavCenter");
		nav.skinright = Skin("NavRight");
		nav.skinalone = Skin("NavAlone");
		nav.rendTexture = RenderTex("SecondCamera");
		nav.skinleftPS3 = Skin("NavLeftPS3");
		nav.skincenterPS3 = Skin("NavCenterPS3");
		nav.skinrightPS3 = Skin("NavRightPS3");
		return nav;
	}

	/// <summary>The bundled track files as TextAssets named without extension, in name order.</summary>
	public static TextAsset[] LoadTracks(string tracksDir)
	{
		if (tracksDir == null || !Directory.Exists(tracksDir)) return new TextAsset[0];
		string[] files = Directory.GetFiles(tracksDir, "*.trk");
		Array.Sort(files, StringComparer.Ordinal);
		TextAsset[] assets = new TextAsset[files.Length];
		for (int i = 0; i < files.Length; i++)
		{
			assets[i] = Host.CreateTextAsset(Path.GetFileNameWithoutExtension(files[i]), File.ReadAllBytes(files[i]));
		}
		return assets;
	}

	// ------------------------------------------------------------------ terrains

	static readonly string[] terrainNames = { "Spring", "Summer", "Fall", "Winter" };

	/// <summary>
	/// TerrainControl with the four terrains, the goals, birds, light post, obstacles, winds and
	/// the per-landscape materials and sounds.
	/// </summary>
	static TerrainControl Terrains()
	{
		GameObject landscape = Obj("Landscape");
		TerrainControl control = Add<TerrainControl>(landscape);

		PhysicMaterial ground = new PhysicMaterial();
		ground.name = "Ground";
		GameObject cubeCol = CubeCol();
		Decor[] decorations = new Decor[] {
			Decoration("Tree", 6, 2), Decoration("Bush", 5, 2), Decoration("Stone", 3, 1) };

		GameObject chainObj = TerrainObject("MountainChain", landscape, true);
		MountainChain chain = Add<MountainChain>(chainObj);
		chain.cubeCol = cubeCol;
		chain.decorations = decorations;
		chain.maxSlope = 2;
		chain.baseSideOffset = 10;
		chain.sideOffset = 20;
		chain.lineSmoothFactor = 2;
		chain.heightOffset = 200;
		chain.MeshMaterial = Mat("MountainChain");
		chain.physMaterial = ground;
		chain.mountainWidthFactor = 2;
		chain.treeToInstance = decorations[0].decorTransform.gameObject;

		GameObject dunesObj = TerrainObject("DesertDunes", landscape, true);
		DesertDunes dunes = Add<DesertDunes>(dunesObj);
		dunes.maxSlope = 2;
		dunes.baseSideOffset = 10;
		dunes.sideOffset = 20;
		dunes.lineSmoothFactor = 2;
		dunes.extensionFactor = 1;
		dunes.heightOffset = 200;
		dunes.mountainWidthFactor = 2;
		dunes.cubeCol = cubeCol;
		dunes.decorations = decorations;
		dunes.MeshMaterial = Mat("DesertDunes");
		dunes.physMaterial = ground;

		GameObject pathObj = TerrainObject("MountainPath", landscape, true);
		MountainPath path = Add<MountainPath>(pathObj);
		path.cubeCol = cubeCol;
		path.decorations = decorations;
		path.baseSideOffset = 10;
		path.sideOffset = 25;
		path.lineSmoothFactor = 2;
		path.noiseAmplitude = 0.5f;
		path.height = 300;
		path.downHeight = 200;
		path.MeshMaterial = Mat("MountainPath");
		path.physMaterial = ground;

		// WoodTrack adds its own mesh components and children in Start.
		GameObject woodObj = TerrainObject("WoodTrack", landscape, false);
		WoodTrack wood = Add<WoodTrack>(woodObj);
		wood.cubeCol = cubeCol;
		wood.cubeElement = WoodElement("WoodBlock");
		wood.rampElement = WoodElement("WoodRamp");
		wood.trackHeightOffset = 0;
		wood.minRampHeight = 40;
		wood.lineSmoothFactor = 0;
		wood.sideOffset = 5;
		wood.MeshMaterials = new Material[] { Mat("WoodTrack"), Mat("WoodSides") };
		wood.physMaterial = ground;

		control.terrains = new GameObject[] { chainObj, dunesObj, pathObj, woodObj };
		control.starterPoint = StartGoal();
		control.enderPoint = EndGoal();
		control.lightPost = LightPost().transform;
		control.postHeight = 200;
		control.numOfPosts = 4;
		control.skyboxes = new Material[8];
		for (int i = 0; i < 4; i++)
		{
			control.skyboxes[i] = Mat("Skybox" + terrainNames[i]);
			control.skyboxes[i + 4] = Mat("SkyboxNight" + terrainNames[i]);
		}
		control.obstacleSounds = new AudioClip[4];
		control.imagesTerrain = new Texture2D[4];
		control.obstaclesMaterials = new Material[4];
		control.postMaterials = new Material[4];
		control.birds = new GameObject[4];
		control.winds = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			control.obstacleSounds[i] = Clip("Obstacle" + terrainNames[i], 1);
			control.imagesTerrain[i] = Tex("Landscape" + terrainNames[i], 100, 30);
			control.obstaclesMaterials[i] = Mat("Obstacle" + terrainNames[i]);
			control.postMaterials[i] = Mat("Post" + terrainNames[i]);
			control.birds[i] = Bird("Bird" + terrainNames[i]);
			control.winds[i] = Wind("Wind" + terrainNames[i], landscape);
		}
		// Indexed by TrackObstacle.trackID.
		control.obstaclesTerrain = new GameObject[] {
			Obstacle("Rock"), Obstacle("Barrel"), Obstacle("Log"), Obstacle("Tire"), Obstacle("Crate") };
		return control;
	}

	/// <summary>
	/// A terrain object. The mountain terrains need a "Collider" child: the track surface, which
	/// they give a mesh; its renderer takes the day or night track material and it sounds when a
	/// wheel hits it.
	/// </summary>
	static GameObject TerrainObject(string name, GameObject parent, bool withTrack)
	{
		GameObject terrain = Obj(name, parent);
		if (withTrack)
		{
			GameObject track = Obj("Collider", terrain);
			Add<MeshFilter>(track);
			Add<MeshRenderer>(track);
			Add<StyleControlTrack>(track).styles = new Material[] { Mat(name + "TrackDay"), Mat(name + "TrackNight") };
			Add<AudioSource>(track);
			Add<TerrainSound>(track).terrainSound = Clip("TerrainHit", 1);
		}
		return terrain;
	}

	/// <summary>One track collision box; the terrains stretch it along x and assume it is 25 high.</summary>
	static GameObject CubeCol()
	{
		GameObject cube = Obj("CubeCol");
		cube.transform.localScale = new Vector3(1, 25, 400);
		Add<BoxCollider>(cube);
		return Host.MakeTemplate(cube);
	}

	static Decor Decoration(string name, int chances, int offsetSpaces)
	{
		GameObject plant = Obj(name);
		plant.tag = "Tree";
		Add<MeshFilter>(plant);
		Add<MeshRenderer>(plant).material = Mat(name);
		Decor decor = new Decor();
		decor.decorTransform = Host.MakeTemplate(plant).transform;
		decor.rotateToSlope = false;
		decor.chances = chances;
		decor.offsetSpaces = offsetSpaces;
		return decor;
	}

	/// <summary>
	/// A wooden support block or ramp of WoodTrack, tagged so that DeactivateTerrain removes it;
	/// WoodTrack takes the supports' material from its "Cube" child.
	/// </summary>
	static GameObject WoodElement(string name)
	{
		GameObject element = Obj(name);
		element.tag = "TerrainObject";
		GameObject cube = Obj("Cube", element);
		Add<MeshFilter>(cube);
		Add<MeshRenderer>(cube).material = Mat(name);
		Add<BoxCollider>(element);
		return Host.MakeTemplate(element);
	}

	static GameObject StartGoal()
	{
		GameObject goal = Obj("StartGoal");
		Add<MeshFilter>(goal);
		Add<MeshRenderer>(goal).material = Mat("StartGoal");
		return Host.MakeTemplate(goal);
	}

	/// <summary>The end goal: EndSensor with a trigger box that the bike rides into.</summary>
	static GameObject EndGoal()
	{
		GameObject goal = Obj("EndGoal");
		Add<MeshFilter>(goal);
		Add<MeshRenderer>(goal).material = Mat("EndGoal");
		BoxCollider trigger = Add<BoxCollider>(goal);
		trigger.isTrigger = true;
		trigger.size = new Vector3(200, 400, 400);
		Add<EndSensor>(goal);
		return Host.MakeTemplate(goal);
	}

	static GameObject LightPost()
	{
		GameObject post = Obj("LightPost");
		GameObject farol = Obj("Farol", post, new Vector3(0, 150, 0));
		Add<MeshFilter>(farol);
		Add<MeshRenderer>(farol);
		GameObject column = Obj("Column", post);
		Add<MeshFilter>(column);
		Add<MeshRenderer>(column);
		return Host.MakeTemplate(post);
	}

	/// <summary>A bird of a flock; only the first bird of a flock keeps its child's AudioSource.</summary>
	static GameObject Bird(string name)
	{
		GameObject bird = Obj(name);
		bird.tag = "Bird";
		Add<MeshFilter>(bird);
		Add<MeshRenderer>(bird);
		GameObject sound = Obj("Sound", bird);
		Add<AudioSource>(sound).clip = Clip(name + "Song", 3);
		return Host.MakeTemplate(bird);
	}

	/// <summary>A landscape's wind sound, switched on by TerrainControl.Start.</summary>
	static GameObject Wind(string name, GameObject parent)
	{
		GameObject wind = Obj(name, parent);
		Add<AudioSource>(wind).clip = Clip(name, 10);
		wind.active = false;
		return wind;
	}

	static GameObject Obstacle(string name)
	{
		GameObject obstacle = Obj(name);
		Add<MeshFilter>(obstacle);
		Add<MeshRenderer>(obstacle);
		Add<BoxCollider>(obstacle);
		Add<Rigidbody>(obstacle);
		return Host.MakeTemplate(obstacle);
	}

	// ------------------------------------------------------------------ bike, replay bikes, fireworks

	/// <summary>
	/// The bike that LevelControl instantiates as "Moto(Clone)" with its origin on the start point,
	/// so the wheels (radius 30) stand on the track: Moto2 on the body, the wheels, the
	/// rider ("Rider" with RiderAnimControl, its body "CADERA"), the engine sound ("TRIAL" with
	/// MotoSound and its "Smoke"), joints from the body to the wheels.
	/// </summary>
	static GameObject Bike(Transform[] fireworks)
	{
		GameObject moto = Obj("Moto");
		Add<MeshFilter>(moto);
		Add<MeshRenderer>(moto);
		BoxCollider bodyBox = Add<BoxCollider>(moto);
		bodyBox.center = new Vector3(0, 60, 0);
		bodyBox.size = new Vector3(120, 50, 40);
		Rigidbody body = Add<Rigidbody>(moto);
		body.mass = 100;
		AudioSource engine = Add<AudioSource>(moto);
		engine.clip = Clip("BikeRunning", 2);
		GameObject centerOfMass = Obj("CenterOfMass", moto, new Vector3(0, 45, 0));

		GameObject rear = Wheel("RearWheel", moto, new Vector3(-55, 30, 0));
		Add<AudioSource>(rear).clip = Clip("WheelRoll", 2);
		GameObject front = Wheel("FrontWheel", moto, new Vector3(55, 30, 0));

		GameObject rider = Obj("Rider", moto, new Vector3(0, 90, 0));
		Add<RiderAnimControl>(rider);
		GameObject cadera = Obj("CADERA", rider);
		Add<BoxCollider>(cadera).size = new Vector3(30, 60, 30);
		Rigidbody riderBody = Add<Rigidbody>(cadera);
		riderBody.mass = 70;
		GameObject riderCenter = Obj("RiderCenterOfMass", cadera, new Vector3(0, 10, 0));

		GameObject trial = Obj("TRIAL", moto);
		AudioSource idle = Add<AudioSource>(trial);
		idle.clip = Clip("BikeIdle", 2);
		GameObject smoke = Obj("Smoke", trial, new Vector3(-60, 40, 0));
		ParticleEmitter smokeEmitter = Add<ParticleEmitter>(smoke);
		MotoSound motoSound = Add<MotoSound>(trial);
		motoSound.sndIdleExplodBike = Clip("BikeIdleBurst", 1);
		motoSound.crashedSound = Clip("BikeCrash", 1);
		motoSound.fadeSound = Clip("BikeFadeOut", 1);
		motoSound.kickSound = Clip("BikeKick", 1);
		motoSound.isCrashedBike = false;
		RecordedParticle recordedSmoke = Add<RecordedParticle>(trial);
		recordedSmoke.bikeParticleEmitter = smokeEmitter;
		recordedSmoke.willPlaySound = true;

		foreach (GameObject wheel in new GameObject[] { rear, front })
		{
			ConfigurableJoint joint = Add<ConfigurableJoint>(moto);
			joint.connectedBody = wheel.rigidbody;
		}
		ConfigurableJoint riderJoint = Add<ConfigurableJoint>(moto);
		riderJoint.connectedBody = riderBody;

		Moto2 moto2 = Add<Moto2>(moto);
		moto2.rearWheel = rear.rigidbody;
		moto2.frontWheel = front.rigidbody;
		moto2.raider = riderBody;
		moto2.counterTorque = 100;
		moto2.riderCenterOfMass = riderCenter.transform;
		moto2.centerOfMass = centerOfMass.transform;
		moto2.maxReverseAngularSpeed = 5;
		moto2.smokeEmmiter = smokeEmitter;
		moto2.sndStartBike = Clip("BikeStart", 1);
		moto2.sndRunningBike = Clip("BikeRunning", 2);
		moto2.sndFadeBike = Clip("BikeFade", 1);
		moto2.expFactor = 1;
		moto2.fireworks = fireworks;
		return Host.MakeTemplate(moto);
	}

	static GameObject Wheel(string name, GameObject bike, Vector3 localPosition)
	{
		GameObject wheel = Obj(name, bike, localPosition);
		Add<MeshFilter>(wheel);
		Add<MeshRenderer>(wheel);
		Add<SphereCollider>(wheel).radius = 30;
		Add<Rigidbody>(wheel).mass = 10;
		return wheel;
	}

	/// <summary>
	/// A bike that the replay places where a run started ("Moto_Static" and its ghost
	/// "Moto_StaticGH"); its "TRIAL" receives "ChangeStyle". The ghost's parts copy the pose of the
	/// matching parts of "Moto_Static(Clone)".
	/// </summary>
	static GameObject StaticBike(string name, bool ghost)
	{
		GameObject bike = Obj(name);
		GameObject trial = Obj("TRIAL", bike);
		Add<MeshFilter>(trial);
		Add<MeshRenderer>(trial);
		GameObject rear = Obj("S_RearWheel", bike, new Vector3(-55, 30, 0));
		Add<MeshRenderer>(rear);
		GameObject front = Obj("S_FrontWheel", bike, new Vector3(55, 30, 0));
		Add<MeshRenderer>(front);
		if (ghost)
		{
			foreach (GameObject part in new GameObject[] { trial, rear, front })
			{
				Add<GhostDuplicator>(part).isReal = true;
			}
		}
		return Host.MakeTemplate(bike);
	}

	static GameObject Firework(string name, sbyte type, bool withSound)
	{
		GameObject firework = Obj(name);
		Add<ParticleEmitter>(firework);
		if (withSound)
		{
			Add<AudioSource>(firework).clip = Clip(name + "Bang", 1);
		}
		FireworkControl control = Add<FireworkControl>(firework);
		control.timeLimit = 3;
		control.fireworkType = type;
		return Host.MakeTemplate(firework);
	}

	// ------------------------------------------------------------------ small helpers

	static GameObject Obj(string name)
	{
		return new GameObject(name);
	}

	static GameObject Obj(string name, GameObject parent)
	{
		return Obj(name, parent, Vector3.zero);
	}

	static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	static Texture2D Tex(string name, int width, int height)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = name;
		return texture;
	}

	static Texture2D[] Stars(Texture2D empty)
	{
		return new Texture2D[] { empty, empty, empty, empty, empty };
	}

	static RenderTexture RenderTex(string name)
	{
		RenderTexture texture = new RenderTexture(512, 512, 16);
		texture.name = name;
		return texture;
	}

	static GUISkin Skin(string name)
	{
		GUISkin skin = new GUISkin();
		skin.name = name;
		return skin;
	}

	static GUIStyle Style(string name)
	{
		GUIStyle style = new GUIStyle();
		style.name = name;
		return style;
	}

	static Material Mat(string name)
	{
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}

	static AudioClip Clip(string name, float seconds)
	{
		return Host.CreateClip(name, seconds);
	}
}
