/*
 * Drives one of two player motorbikes. FixedUpdate turns that player's controller input into
 * rear-wheel torque or braking, Update runs the engine-sound state machine and counts airborne
 * flips, and LateUpdate tunes the physics solver to the measured frame rate. The player number
 * comes from the object's name. Per-player state is shared through static fields: names without a
 * suffix belong to player 1 and names ending in 2 belong to player 2. Global flags on GUISettingss
 * gate the work: camera readiness, replay, pause, crash and the end of the run. In the Game scene
 * the bike registers with the Recorder and logs each sound change to an added RecordMotoSound.
 */
using System;
using UnityEngine;

[Serializable]
public class Moto2 : MonoBehaviour
{
	/// <summary>
	/// Start resets its own player's popped and engine flags, Update reads the air flags, and
	/// FixedUpdate reads the engine flags.
	/// </summary>
	[NonSerialized]
	public static bool isFrontOnAir;

	[NonSerialized]
	public static bool isRearOnAir;

	[NonSerialized]
	public static bool frontPopped;

	[NonSerialized]
	public static bool rearPopped;

	[NonSerialized]
	public static bool engineOn;

	[NonSerialized]
	public static Quaternion frontRot;

	[NonSerialized]
	public static Quaternion rearRot;

	[NonSerialized]
	public static bool isFrontOnAir2;

	[NonSerialized]
	public static bool isRearOnAir2;

	[NonSerialized]
	public static bool frontPopped2;

	[NonSerialized]
	public static bool rearPopped2;

	[NonSerialized]
	public static bool engineOn2;

	[NonSerialized]
	public static Quaternion frontRot2;

	[NonSerialized]
	public static Quaternion rearRot2;

	/// <summary>
	/// Written in FixedUpdate from the d-pad and left stick. Each input adds ±1 and the sum is not
	/// clamped, so a value lies between -4 and 4.
	/// </summary>
	[NonSerialized]
	public static float balance1;

	[NonSerialized]
	public static float balance2;

	public Rigidbody rearWheel;

	public Rigidbody frontWheel;

	public Rigidbody raider;

	public float counterTorque;

	public Transform riderCenterOfMass;

	public Transform centerOfMass;

	public float maxReverseAngularSpeed;

	public ParticleEmitter smokeEmmiter;

	private Vector3 forceVect;

	private Vector3 rotAxis;

	public float motorInput = 0f;

	private float brake = 0f;

	public int flipCounter = 0;

	private Transform myTransform;

	private Rigidbody myRigidbody;

	/// <summary>
	/// Engine sound state: 0 before any sound, 1 silent, 2 start clip, 3 running clip, -1 fade
	/// clip.
	/// </summary>
	private int engineState;

	private float startingTime;

	private float sndStartTime;

	private float timerLimit;

	private float offsetTime;

	private bool isInGame;

	private RecordMotoSound soundRec;

	private AudioSource myAudio;

	private float myAngle;

	private float prevAngle;

	/// <summary>
	/// Flip progress: state counts quarter-turns passed (0 to 2), and flipType is 1 for an
	/// increasing z angle and 2 for a decreasing one.
	/// </summary>
	private int state = 0;

	private int flipType = 0;

	public int playerNumber;

	private int i;

	private Transform tempFW;

	private int fireworkIndex = 0;

	private int fireworksLimit = 10;

	private Vector3 fireworkPos;

	private Vector2 newPosition;

	private int tempRnd = 0;

	private bool canMove = true;

	private float updateInterval = 0.5f;

	private float accum;

	private int frames;

	private float timeleft;

	private float fps = 30f;

	private float starttime;

	private int distlimit = 500;

	public AudioClip sndStartBike;

	public AudioClip sndRunningBike;

	public AudioClip sndFadeBike;

	public float expFactor;

	public Transform[] fireworks;

	public virtual void LateUpdate()
	{
		// Averages timeScale / deltaTime over each 0.5 s window to get an fps figure in scaled
		// time.
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeleft <= 0f)
		{
			fps = accum / (float)frames;
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
		// Solver tuning only starts 30 s after starttime.
		if (Time.time <= starttime + 30f)
		{
			return;
		}
		if (fps < 29f)
		{
			// Below 29 fps the count becomes (30 - fps) / 4 cast to int, but never under 4. At 20
			// fps that gives 2.5, cast to 2 and raised to 4; at 10 fps it gives 5. At 29 fps or
			// above the count grows by one per frame up to 7.
			Physics.solverIterationCount = (int)((30f - fps) * 0.25f);
			if (Physics.solverIterationCount < 4)
			{
				Physics.solverIterationCount = 4;
			}
		}
		if (fps >= 29f && Physics.solverIterationCount < 7)
		{
			Physics.solverIterationCount++;
			if (Physics.solverIterationCount > 7)
			{
				Physics.solverIterationCount = 7;
			}
		}
	}

	public virtual void Start()
	{
		myTransform = transform;
		myRigidbody = rigidbody;
		// Drive torque is applied about the bike's negative forward axis as it stood at Start.
		rotAxis = -myTransform.forward;
		raider.centerOfMass = riderCenterOfMass.localPosition;
		myRigidbody.centerOfMass = centerOfMass.localPosition;
		rearWheel.maxAngularVelocity = 10f;
		frontWheel.maxAngularVelocity = 10f;
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
		myAudio.velocityUpdateMode = AudioVelocityUpdateMode.Dynamic;
		Component[] components = gameObject.GetComponents(typeof(ConfigurableJoint));
		for (int index = 0; index < components.Length; index++)
		{
			ConfigurableJoint joint = (ConfigurableJoint)components[index];
			// Joints connected to bodies whose names contain DER or IZQ are made unbreakable, so
			// only the other joints can trigger OnJointBreak.
			if (joint != null && (joint.connectedBody.name.IndexOf("DER") > -1 || joint.connectedBody.name.IndexOf("IZQ") > -1))
			{
				joint.breakForce = float.PositiveInfinity;
				joint.breakTorque = float.PositiveInfinity;
			}
		}
		// Recording, the sound recorder and flip tracking exist only in the scene named Game.
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), false, true);
			soundRec = (RecordMotoSound)gameObject.AddComponent(typeof(RecordMotoSound));
			soundRec.InitScript(sndStartBike, sndRunningBike, sndFadeBike, GUISettingss.volumeFX);
		}
		// A name containing 2 makes this player 2, which selects the statics and the controller
		// used.
		if (gameObject.name.Contains("2"))
		{
			playerNumber = 2;
		}
		else
		{
			playerNumber = 1;
		}
		if (playerNumber == 1)
		{
			frontPopped = false;
			rearPopped = false;
			engineOn = true;
		}
		else
		{
			frontPopped2 = false;
			rearPopped2 = false;
			engineOn2 = true;
		}
	}

	public virtual void Update()
	{
		myAudio.volume = GUISettingss.volumeFX;
		// Until this player's camera is ready, or once the end is reached, the bike stays silent
		// and emits no smoke.
		if ((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2) || GUISettingss.isEndReached)
		{
			if (GUISettingss.isEndReached && myAudio.isPlaying)
			{
				smokeEmmiter.emit = false;
			}
			myAudio.Stop();
			smokeEmmiter.emit = false;
		}
		else
		{
			// During replay, or with the rear wheel kinematic as StopAudio leaves it, sound and
			// flip tracking are left untouched.
			if (GUISettingss.isOnReplay || rearWheel.isKinematic)
			{
				return;
			}
			if ((playerNumber == 1 && !engineOn) || (playerNumber == 2 && !engineOn2))
			{
				myAudio.Stop();
				if (isInGame)
				{
					// Each sound change is logged to soundRec as a playing flag, a clip index (0
					// start, 1 running, 2 fade) and a start offset.
					soundRec.AddFrameData(false, 0, 0f);
				}
				engineState = 1;
			}
			else if (Mathf.Sign(motorInput) == Mathf.Sign(rearWheel.angularVelocity.z) || motorInput == 0f || brake != 0f)
			{
				// This branch runs when throttle is zero, when braking, or when the throttle's
				// sign matches the rear wheel's z spin. Mathf.Sign(0) counts as positive.
				if (engineState != 1)
				{
					if (engineState > 1)
					{
						// A revving engine fades from a later point the slower the wheel spins. At
						// a z spin of 5 the fade starts at 0.25 of the clip; at 7.5 or above it
						// starts at the beginning.
						sndStartTime = sndFadeBike.length * (0.75f - Mathf.Abs(rearWheel.angularVelocity.z) * 0.1f);
						if (!(sndStartTime >= 0f))
						{
							sndStartTime = 0f;
						}
						engineState = -1;
						myAudio.clip = sndFadeBike;
						myAudio.volume = GUISettingss.volumeFX;
						myAudio.Play();
						myAudio.time = sndStartTime;
						if (isInGame)
						{
							soundRec.AddFrameData(true, 2, sndStartTime);
						}
					}
					else if (engineState == 0 || (engineState < 0 && myAudio.time >= sndFadeBike.length * 0.9f))
					{
						// The fade counts as done at 90% of its length. The engine then goes
						// silent and stays in state 1 until throttle opposes the wheel's spin.
						engineState = 1;
						offsetTime = Time.time;
						timerLimit = UnityEngine.Random.Range(2.5f, 6f);
						myAudio.Stop();
						if (isInGame)
						{
							soundRec.AddFrameData(false, 0, 0f);
						}
					}
				}
			}
			else if (brake == 0f)
			{
				if (engineState < 2)
				{
					// The start clip begins at an offset that grows with spin: a z spin of 5
					// starts at 0.4 of the clip. Wheel angular velocity is capped at 10 in Start,
					// so the offset stays at or under 0.8 of the clip.
					myAudio.clip = sndStartBike;
					engineState = 2;
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
					startingTime = Time.time;
					sndStartTime = sndStartBike.length * Mathf.Abs(rearWheel.angularVelocity.z) * 0.08f;
					myAudio.time = sndStartTime;
					if (isInGame)
					{
						soundRec.AddFrameData(true, 0, sndStartTime);
					}
				}
				else if (engineState == 2 && myAudio.time >= sndStartBike.length * 0.9f)
				{
					// At 90% of the start clip, the running clip takes over.
					myAudio.clip = sndRunningBike;
					engineState = 3;
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
					if (isInGame)
					{
						soundRec.AddFrameData(true, 1, 0f);
					}
				}
			}
			// Smoke is emitted only while the bike's speed is below 20.
			smokeEmmiter.emit = myRigidbody.velocity.magnitude < 20f;
			if (!isInGame)
			{
				return;
			}
			// Flip tracking uses the wheel air flags of this bike's player.
			if ((playerNumber == 1 && isFrontOnAir && isRearOnAir) || (playerNumber == 2 && isFrontOnAir2 && isRearOnAir2))
			{
				// Euler z lies in 0..360. A forward flip needs the angle to have grown since the
				// last frame and the z angular velocity to be positive; it then passes 90-180,
				// 180-270 and 270-360 in that order.
				if (prevAngle < myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z > 0f)
				{
					if (myTransform.rotation.eulerAngles.z >= 90f && myTransform.rotation.eulerAngles.z < 180f && state == 0)
					{
						state = 1;
						flipType = 1;
					}
					else if (myTransform.rotation.eulerAngles.z >= 180f && myTransform.rotation.eulerAngles.z < 270f && state == 1 && flipType == 1)
					{
						state = 2;
					}
					else if (myTransform.rotation.eulerAngles.z >= 270f && state == 2 && flipType == 1)
					{
						state = 0;
						flipCounter++;
						// Each completed flip spawns 10 fireworks from random prefabs, placed 5 s
						// of current velocity ahead of the bike. Each is offset within a random
						// radius of up to 199 in x and y, and by 150 in z. Each gets an integer
						// timeLimit from 1 to 6, since the integer Random.Range excludes its upper
						// bound.
						for (i = 0; i < fireworksLimit; i++)
						{
							fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
							tempRnd = UnityEngine.Random.Range(1, 7);
							newPosition = UnityEngine.Random.insideUnitCircle;
							newPosition *= (float)UnityEngine.Random.Range(100, 200);
							fireworkPos = myRigidbody.position + myRigidbody.velocity * 5f + new Vector3(newPosition.x, newPosition.y, 150f);
							tempFW = (Transform)UnityEngine.Object.Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity);
							((FireworkControl)tempFW.GetComponent(typeof(FireworkControl))).timeLimit = tempRnd;
						}
					}
				}
				else if (prevAngle > myTransform.rotation.eulerAngles.z && myRigidbody.angularVelocity.z < 0f)
				{
					// A backward flip mirrors this with a decreasing angle and negative spin,
					// passing 270-180, 180-90 and then 90 or below.
					if (myTransform.rotation.eulerAngles.z <= 270f && myTransform.rotation.eulerAngles.z > 180f && state == 0)
					{
						state = 1;
						flipType = 2;
					}
					else if (myTransform.rotation.eulerAngles.z <= 180f && myTransform.rotation.eulerAngles.z > 90f && state == 1 && flipType == 2)
					{
						state = 2;
					}
					else if (myTransform.rotation.eulerAngles.z <= 90f && state == 2 && flipType == 2)
					{
						state = 0;
						flipCounter++;
						for (i = 0; i < fireworksLimit; i++)
						{
							fireworkIndex = UnityEngine.Random.Range(0, fireworks.Length);
							tempRnd = UnityEngine.Random.Range(1, 7);
							newPosition = UnityEngine.Random.insideUnitCircle;
							newPosition *= (float)UnityEngine.Random.Range(100, 200);
							fireworkPos = myRigidbody.position + myRigidbody.velocity * 5f + new Vector3(newPosition.x, newPosition.y, 150f);
							tempFW = (Transform)UnityEngine.Object.Instantiate(fireworks[fireworkIndex], fireworkPos, Quaternion.identity);
							((FireworkControl)tempFW.GetComponent(typeof(FireworkControl))).timeLimit = tempRnd;
						}
					}
				}
			}
			else
			{
				// As soon as either wheel leaves the air, the sequence and flipCounter restart, so
				// the counter only counts flips within one jump.
				state = 0;
				flipCounter = 0;
				flipType = 0;
				fireworkPos = Vector3.zero;
			}
			// Stored after the checks so the next frame compares against this frame's angle.
			prevAngle = myTransform.rotation.eulerAngles.z;
		}
	}

	public virtual void StopAudio()
	{
		rearWheel.angularVelocity = Vector3.zero;
		// A kinematic rear wheel also makes Update return early from then on.
		rearWheel.isKinematic = true;
		myAudio.Stop();
		soundRec.AddFrameData(false, 0, 0f);
	}

	public virtual void FixedUpdate()
	{
		// Loops within one step until angular speed is at most 0.8. A speed of 2 takes nine
		// multiplications by 0.9 and ends near 0.775.
		while (myRigidbody.angularVelocity.magnitude > 0.8f)
		{
			myRigidbody.angularVelocity *= 0.9f;
		}
		if ((playerNumber == 1 && GUISettingss.isPilotCrashed) || (playerNumber == 2 && GUISettingss.isPilot2Crashed))
		{
			// A crashed rider moves the bike's centre of mass to (-10, 40, 0) and skips all
			// driving.
			myRigidbody.centerOfMass = new Vector3(-10f, 40f, 0f);
			return;
		}
		if ((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2))
		{
			if (!GUISettingss.isOnReplay)
			{
				// The bike is held kinematic until its camera is ready, except during replay. The
				// next step that passes the gates below makes it dynamic again.
				myRigidbody.isKinematic = true;
				return;
			}
		}
		if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay || !canMove)
		{
			return;
		}
		if (myRigidbody.isKinematic)
		{
			myRigidbody.isKinematic = false;
		}
		if (GUINavegation.paused)
		{
			motorInput = 0f;
			brake = 0f;
		}
		else
		{
			brake = 0f;
			motorInput = 0f;
			// Inputs are rebuilt from zero each step. Both players' balance statics are cleared
			// here before this bike adds its own player's input.
			balance1 = 0f;
			balance2 = 0f;
			if (playerNumber == 1)
			{
				// Classic control brakes with B and throttles with A; the other scheme swaps them.
				if (GUISettingss.classicControl)
				{
					if (InputManager.GetButton("B", 1))
					{
						brake = 1f;
					}
					if (InputManager.GetButton("A", 1))
					{
						motorInput += 1f;
					}
				}
				else
				{
					if (InputManager.GetButton("A", 1))
					{
						brake = 1f;
					}
					if (InputManager.GetButton("B", 1))
					{
						motorInput += 1f;
					}
				}
				// RT adds throttle, while X and LT subtract it. The sum is clamped below, so A
				// plus RT still gives 1, and A plus X gives 0.
				if (InputManager.GetButton("RT", 1))
				{
					motorInput += 1f;
				}
				if (InputManager.GetButton("X", 1))
				{
					motorInput -= 1f;
				}
				if (InputManager.GetButton("LT", 1))
				{
					motorInput -= 1f;
				}
				if (InputManager.GetButton("DPL", 1))
				{
					balance1 -= 1f;
				}
				if (InputManager.GetButton("DPR", 1))
				{
					balance1 += 1f;
				}
				if (InputManager.GetButton("DPU", 1))
				{
					balance1 += 1f;
				}
				if (InputManager.GetButton("DPD", 1))
				{
					balance1 -= 1f;
				}
				if (InputManager.GetAxis("LX", 1) > 0.5f)
				{
					balance1 += 1f;
				}
				if (InputManager.GetAxis("LY", 1) > 0.5f)
				{
					balance1 += 1f;
				}
				if (InputManager.GetAxis("LX", 1) < -0.5f)
				{
					balance1 -= 1f;
				}
				if (InputManager.GetAxis("LY", 1) < -0.5f)
				{
					balance1 -= 1f;
				}
			}
			else
			{
				if (GUISettingss.classicControl)
				{
					if (InputManager.GetButton("B", 2))
					{
						brake = 1f;
					}
					if (InputManager.GetButton("A", 2))
					{
						motorInput += 1f;
					}
				}
				else
				{
					if (InputManager.GetButton("A", 2))
					{
						brake = 1f;
					}
					if (InputManager.GetButton("B", 2))
					{
						motorInput += 1f;
					}
				}
				if (InputManager.GetButton("RT", 2))
				{
					motorInput += 1f;
				}
				if (InputManager.GetButton("X", 2))
				{
					motorInput -= 1f;
				}
				if (InputManager.GetButton("LT", 2))
				{
					motorInput -= 1f;
				}
				if (InputManager.GetButton("DPL", 2))
				{
					balance2 -= 1f;
				}
				if (InputManager.GetButton("DPR", 2))
				{
					balance2 += 1f;
				}
				if (InputManager.GetButton("DPU", 2))
				{
					balance2 += 1f;
				}
				if (InputManager.GetButton("DPD", 2))
				{
					balance2 -= 1f;
				}
				if (InputManager.GetAxis("LX", 2) > 0.5f)
				{
					balance2 += 1f;
				}
				if (InputManager.GetAxis("LY", 2) > 0.5f)
				{
					balance2 += 1f;
				}
				if (InputManager.GetAxis("LX", 2) < -0.5f)
				{
					balance2 -= 1f;
				}
				if (InputManager.GetAxis("LY", 2) < -0.5f)
				{
					balance2 -= 1f;
				}
			}
		}
		motorInput = Mathf.Clamp(motorInput, -1f, 1f);
		brake = Mathf.Clamp(brake, -1f, 1f);
		// Braking ignores throttle. A velocity-change torque of minus the spin times brake (1
		// here) cancels both wheels' angular velocity.
		if (brake == 0f)
		{
			if ((playerNumber == 1 && engineOn) || (playerNumber == 2 && engineOn2))
			{
				// Throttle drives the rear wheel only while this player's engine flag is on.
				rearWheel.AddTorque(rotAxis.normalized * motorInput * 100000);
			}
		}
		else
		{
			rearWheel.AddTorque(-rearWheel.angularVelocity * brake, ForceMode.VelocityChange);
			frontWheel.AddTorque(-frontWheel.angularVelocity * brake, ForceMode.VelocityChange);
		}
		forceVect = myTransform.right;
		forceVect.z = 0f;
	}

	public virtual void OnJointBreak(float breakForce)
	{
		// Outside replay, the first joint break marks the rider as crashed and throws the rider
		// with an impulse along up plus right. Later breaks find isCrashed already set and do
		// nothing.
		if (!GUISettingss.isOnReplay)
		{
			RiderAnimControl riderAnimControl = (RiderAnimControl)raider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl));
			if (!riderAnimControl.isCrashed)
			{
				riderAnimControl.isCrashed = true;
				raider.AddForce((myTransform.up + myTransform.right) * 2000f, ForceMode.Impulse);
			}
		}
	}

	public virtual void SetMove(bool can)
	{
		// When false, FixedUpdate returns before reading input, so no torque or braking is
		// applied.
		canMove = can;
	}
}
