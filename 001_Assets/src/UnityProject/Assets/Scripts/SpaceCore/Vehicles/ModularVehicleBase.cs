using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

/*
	Modular Vehicle v3. For Space Waters.
	Works witih Cinemachine, AI alongside "BaseVehicleBehaviour" system. Supports buoyancy, multiple forces.
	Also supports wheel physics.
	Drag system supports both drag based on linear velocity plus angular velocity, meaning it handles drag really nicely.
*/

/// <summary>
///     Handles all generalised vehicle behaviour
/// </summary>
public class ModularVehicleBaseInternal : BaseVehicleBehaviourBaseInternal
{
	[Header("Animation (Complex)")]
	public Animator PlayerAnimator;

	[Header("Locomotion")]
	public ModularForce CoreForces;

	public ModularWheel[] Wheels;
	public ModularHover[] HoverPoints;
	public ModularBoat BoatForces;

	[Header("Engine Noises")]
	public AudioSource EngineSound;

	public AudioSource StartSound;
	public AudioSource StopSound;

	[Header("Cameras")]
	public CinemachineVirtualCameraBase PrimaryCamera;

	public CinemachineVirtualCameraBase[] SecondaryCameras;

	[Header("Events")]
	public UnityEvent OnActivate;

	public UnityEvent OnDeactivate;
	public UnityEvent OnPlayerActivate;
	public UnityEvent OnPlayerDeactivate;

	[Header("Inputs")]
	public bool IgnoreUserInput;

	public bool ThrottleVertical;
	public bool ThrottleHorizontal;
	public bool ThrottleDepth;
	public bool ThrottleStrafe;

	/// <summary>
	///     A basic, per-frame input for forces in the vertical (WS on keyboard, by default) axis.
	///     Useful for AI.
	/// </summary>
	public float ForceVerticalInput;

	/// <summary>
	///     A basic, per-frame input for forces in the horizontal (AD on keyboard, by default) axis.
	///     Useful for AI.
	/// </summary>
	public float ForceHorizontalInput;

	/// <summary>
	///     A basic, per-frame input for forces in the depth (YX on keyboard, by default) axis.
	///     Useful for AI.
	/// </summary>
	public float ForceDepthInput;

	/// <summary>
	///     A basic, per-frame input for forces in the strafe (QE on keyboard, by default) axis.
	///     Useful for AI.
	/// </summary>
	public float ForceStrafeInput;

	[Header("General Properties")]
	public float Mass = 1500;

	[Header("Stability")]
	public Vector3 CenterOfGravityOffset = new Vector3(0, -1, 0);

	[Header("Drag")]
	[Comment(
		"This increases drag based on forward velocity, helps stabilise fast moving vehicles. X axis is meters/sec on forward axis.")]
	public AnimationCurve VelocityDrag = new AnimationCurve(
		new Keyframe(0, 0, 0, 0),
		new Keyframe(2, 0, 0, 0),
		new Keyframe(100, .15f, 0, 0),
		new Keyframe(101, .15f, 0, 0));

	public AnimationCurve VelocityAngularDrag = new AnimationCurve(
		new Keyframe(0, 0, 0, 0),
		new Keyframe(2, 0, 0, 0),
		new Keyframe(20, 2f, 0, 0),
		new Keyframe(21, 2, 0, 0));

	/// <summary>
	///     Engine pitch curve - affects engine noise based on velocity
	/// </summary>
	public AnimationCurve EnginePitch = new AnimationCurve(
		new Keyframe(0, .2f, 0, 0),
		new Keyframe(.1f, .2f, 0, 0),
		new Keyframe(20, 5f, 0, 0),
		new Keyframe(21, 5, 0, 0));

	/// <summary>
	///     How quickly the vertical input axis reaches max, while held.
	/// </summary>
	public float ThrottleVerticalSpeed = 1;

	public float ThrottleHorizontalSpeed = 1;
	public float ThrottleDepthSpeed = 1;
	public float ThrottleStrafeSpeed = 1;

	private Rigidbody _rb;

	private MovementInputState _state;
	private bool _initialised;

	public void Awake()
	{
		// Created in Awake so the input state exists before any FixedUpdate or activation.
		_state = new MovementInputState(this);
	}

	public void Start()
	{
		// ActivateVehicle can call Start before Unity does, so this guard keeps setup to one run;
		// a second run would add CenterOfGravityOffset to the centre of mass twice.
		if (_initialised)
			return;

		_initialised = true;

		// Setup & config
		Initialise();
		// The body stays kinematic until ActivateVehicle turns physics on.
		GetComponent<Rigidbody>().isKinematic = true;
		_rb = GetComponent<Rigidbody>();
		_rb.centerOfMass += CenterOfGravityOffset;

		CoreForces.Setup(gameObject);
		BoatForces.Setup(gameObject);
	}

	public void FixedUpdate()
	{
		// Calculate drag
		var locVel = transform.InverseTransformDirection(_rb.velocity);
		// Drag follows signed local forward speed, so reversing reads the curves at negative x.
		// With the default curves, drag is 0 up to 2 m/s and reaches .15 at 100 m/s.
		var forwardVelocity = locVel.z;

		_rb.angularDrag = VelocityAngularDrag.Evaluate(forwardVelocity);
		_rb.drag = VelocityDrag.Evaluate(forwardVelocity);

		// Do pitchy thing for engine sound

		if (EngineSound != null)
			EngineSound.pitch = EnginePitch.Evaluate(forwardVelocity);

		// Forces and input are applied only while IsPlayerDriver; otherwise the body is left to
		// SyncStateWithWorld.
		if (IsPlayerDriver)
		{
			// Pack inputs & Do forces
			_state.OnFixedUpdate();
			CoreForces.DoForce(_rb, _state);

			foreach (var hover in HoverPoints)
				hover.DoFixedUpdate(_rb, _state);

			foreach (var wheel in Wheels)
				wheel.ApplyWheelForces(_state);
		}

		// Wait until everything is in place
		SyncStateWithWorld();
	}

	protected void Update()
	{
		PosSyncUpdate();

		foreach (var wheel in Wheels)
			wheel.DoUpdate();
	}


	#region State & Camera Management

	protected override void OnNetworkActivate()
	{
		OnActivate?.Invoke();

		base.OnNetworkActivate();
	}

	protected override void OnNetworkDeactivate()
	{
		OnDeactivate?.Invoke();

		base.OnNetworkDeactivate();
	}

	protected override void ActivateVehicle()
	{
		// Idiot-proof for forgeting to call start - This is the first\ function that seems to work before first fixed
		// update after spawning in via networking
		if (!_initialised)
			Start();

		// Setup all cameras
		if (PrimaryCamera != null)
		{
			PrimaryCamera.Priority = 20000;
			PrimaryCamera.enabled = true;
		}


		// OnPlayerActivate is raised before OnActivate.
		OnPlayerActivate?.Invoke();
		OnActivate?.Invoke();

		GetComponent<Rigidbody>().isKinematic = false;

		if (EngineSound != null)
		{
			EngineSound.loop = true;
			EngineSound.Play();
		}

		if (StartSound != null)
			StartSound.Play();


		base.ActivateVehicle();
	}

	protected override void DeactivateVehicle()
	{
		if (PrimaryCamera != null)
		{
			PrimaryCamera.Priority = 20000;
			PrimaryCamera.enabled = false;
		}

		OnPlayerDeactivate?.Invoke();
		OnDeactivate?.Invoke();

		Rigidbody rig = GetComponent<Rigidbody>();
		// Velocity is cleared before the body goes kinematic so it keeps no motion into the next
		// activation.
		rig.velocity = Vector3.zero;
		rig.isKinematic = true;

		if (EngineSound != null)
			EngineSound.Stop();

		if (StopSound != null)
			StopSound.Play();

		// Puts the player 1.5 m to the vehicle's left and 2 m up.
		PlayerCharacter.transform.position =
			transform.position + transform.right * -1.5f + new Vector3(0, 2, 0);

		base.DeactivateVehicle();
	}

	#endregion


	#region Input

	/// <summary>
	/// Rebuilt every physics step from controls plus the vehicle's Force*Input values.
	/// </summary>
	public class MovementInputState
	{
		private float _verticalThrottle;
		private float _horizontalThrottle;
		private float _depthThrottle;
		private float _strafeThrottle;
		private readonly ModularVehicleBaseInternal _vehicle;

		public float Vertical = 0;
		public float Horizontal = 0;
		public float Depth = 0;
		public float MouseX = 0;
		public float MouseY = 0;
		public float Strafe = 0;
		public bool Braking = false;

		public MovementInputState(ModularVehicleBaseInternal vehicle)
		{
			_vehicle = vehicle;
		}

		public void OnFixedUpdate()
		{
			// Get the lot from controls
			var vert = SWInput.Vertical;
			var hor = SWInput.Horizontal;
			var dep = SWInput.Depth;
			var mouseX = SWInput.MouseX;
			var mouseY = SWInput.MouseY;
			var strafe = Input.GetAxis("Horizontal Strafe");
			bool brake = Input.GetKey(KeyCode.Space);

			// Zero out - start fresh
			Vertical = 0;
			Horizontal = 0;
			Depth = 0;
			MouseX = 0;
			MouseY = 0;
			Strafe = 0;
			Braking = false;

			if (!_vehicle.IgnoreUserInput)
			{
				// Handle throttle
				if (_vehicle.ThrottleVertical)
				{
					// With speed 1 and a 0.02 s fixed step, holding the key moves the throttle by
					// 0.02 per step, reaching 1 after 50 steps (one second).
					_verticalThrottle = Mathf.Clamp(
						_verticalThrottle + vert * Time.fixedDeltaTime * _vehicle.ThrottleVerticalSpeed,
						-1, 1);

					Vertical += _verticalThrottle;
				}
				else
				{
					Vertical += vert;
				}

				// Handle throttle
				if (_vehicle.ThrottleHorizontal)
				{
					_horizontalThrottle = Mathf.Clamp(_horizontalThrottle + hor * Time.fixedDeltaTime *
					                  _vehicle.ThrottleHorizontalSpeed,
						-1, 1);

					Horizontal += _horizontalThrottle;
				}
				else
				{
					Horizontal += hor;
				}

				// Handle throttle
				if (_vehicle.ThrottleDepth)
				{
					_depthThrottle = Mathf.Clamp(_depthThrottle + dep * Time.fixedDeltaTime * _vehicle.ThrottleDepthSpeed, -1,
						1);

					Depth += _depthThrottle;
				}
				else
				{
					Depth += dep;
				}

				// Handle throttle
				if (_vehicle.ThrottleStrafe)
				{
					_strafeThrottle = Mathf.Clamp(_strafeThrottle + strafe * Time.fixedDeltaTime * _vehicle.ThrottleStrafeSpeed, -1,
						1);

					Strafe += _strafeThrottle;
				}
				else
				{
					Strafe += strafe;
				}

				MouseX += mouseX;
				MouseY += mouseY;

				Braking = brake;
			}

			// Force input add
			Vertical += _vehicle.ForceVerticalInput;
			Horizontal += _vehicle.ForceHorizontalInput;
			Depth += _vehicle.ForceDepthInput;
			Strafe += _vehicle.ForceStrafeInput;
		}
	}

	#endregion
}

[Serializable]
public class ModularWheel
{
	[Header("Objects")]
	public Transform WheelVisualTransform;

	public WheelCollider WheelCollider;

	[Header("Motor Power")]
	[Comment("These apply forces based on key presses.\nUnit is Newton-meters.")]
	public bool Forward;

	public bool Backward;
	public bool Left;
	public float LeftTorque;
	public bool Right;
	public float RightTorque;

	public bool Brake; // The key press "space"
	public bool IdleBrake; // If no input given, this is on.

	[Header("Steering")]
	public bool Steering;

	public ParticleSystem SkidParticles;

	public int SkipParticleEmissionAmount;
	public TrailRenderer SkidTrail;

	/// <summary>
	///     An audio source which contains a looping skid effect.
	/// </summary>
	[Tooltip("An audio source which contains a looping skid effect.")]
	public AudioSource SkidSound;

	private bool _skidSoundRunning;
	private float _skidTargetVolume;

	/// <summary>
	///     An audio source with a suspension spring noise
	/// </summary>
	[Tooltip("An audio source with a suspension spring noise")]
	[Header("Suspension Sounds")]
	public AudioSource SuspensionBounceSound;

	private WheelHit _hit;
	private float _lastSkidTime;
	private ParticleSystem.EmitParams _emissionParams;
	private bool _inAir;
	private float _airTime;

	public float ForwardTorque = 500;
	public float BackwardTorque = -500;
	public float BrakeTorque = 5000;
	public float IdleBrakeTorque = 1000;
	public float MinimumAngle = -30;
	public float MaximumAngle = 30;
	public float SteerTurnSpeed = 75;

	[Header("Skid Effects")]
	public float SkidThreshold = 2;

	public float SkidTimeBetweenEmission = .04f;
	public float SkidSoundVolume = 1;

	/// <summary>
	///     How quickly volume reaches max and min.
	/// </summary>
	[Tooltip("How quickly volume reaches max and min.")]
	public float SkidSoundVelocity = 3;

	/// <summary>
	///     How long this wheel needs to not be contacting the ground, for a sound effect to play.
	/// </summary>
	[Tooltip(
		"How long this wheel needs to not be contacting the ground, for a sound effect to play.")]
	public float SuspensionAirMinimumTime = .1f;

	internal void ApplyWheelForces(ModularVehicleBaseInternal.MovementInputState throttle)
	{
		var forward = throttle.Vertical;
		var steering = throttle.Horizontal;
		var footBrake = throttle.Braking;

		// Later assignments override earlier ones, so steering torque wins over forward or
		// backward torque when both apply.
		WheelCollider.motorTorque = 0;

		if (Forward)
			if (forward > 0)
				WheelCollider.motorTorque = Mathf.Lerp(0, ForwardTorque, forward);

		if (Backward)
			if (forward < 0)
				WheelCollider.motorTorque = Mathf.Lerp(0, BackwardTorque, forward * -1);

		if (Left)
			if (steering < 0)
				WheelCollider.motorTorque = Mathf.Lerp(0, LeftTorque, steering * -1);

		if (Right)
			if (steering > 0)
				WheelCollider.motorTorque = Mathf.Lerp(0, RightTorque, steering);

		if (Brake &&
		    footBrake)
			WheelCollider.brakeTorque = BrakeTorque;
		else
			WheelCollider.brakeTorque = 0;

		// Idle brake overrides the zero set above only when there is no drive, no steering and no
		// foot brake.
		if (IdleBrake)
			if (Math.Abs(forward) < .001f)
				if (Math.Abs(steering) < .001f)
					if (!footBrake)
						WheelCollider.brakeTorque = IdleBrakeTorque;

		// Maps steering -1..1 to 0..1: -1 gives MinimumAngle, 0 the midpoint, 1 MaximumAngle. With
		// the defaults the angle moves at most 75 × 0.02 = 1.5 degrees per step.
		if (Steering)
			WheelCollider.steerAngle = Mathf.MoveTowards(WheelCollider.steerAngle,
				Mathf.Lerp(MinimumAngle, MaximumAngle,
					(steering + 1) / 2), SteerTurnSpeed * Time.fixedDeltaTime);

		bool onGround = false;

		if (WheelCollider.GetGroundHit(out _hit))
		{
			onGround = true;

			//get if wheels are skidding
			if ((_hit.sidewaysSlip > SkidThreshold)
			    || footBrake && _hit.forwardSlip > SkidThreshold / 2
			   )
			{
				if (SkidTrail != null)
					SkidTrail.enabled = true;

				// Limits particle bursts to one per SkidTimeBetweenEmission; 0.04 s gives at most
				// 25 per second.
				if (_lastSkidTime + SkidTimeBetweenEmission < Time.time)
				{
					_lastSkidTime = Time.time;

					if (SkidParticles != null)
					{
						_emissionParams.position = _hit.point;

						SkidParticles.Emit(_emissionParams, SkipParticleEmissionAmount);
					}
				}

				// do the skid sound
				if (SkidSound != null)
					if (!_skidSoundRunning)
					{
						SkidSound.Play();
						_skidSoundRunning = true;
						_skidTargetVolume = SkidSoundVolume;
					}
			}
			else
			{
				if (SkidTrail != null)
					SkidTrail.enabled = false;

				if (SkidSound != null)
					if (SkidSound.isPlaying)
					{
						// On the ground the skid sound is only given a zero target, so DoUpdate
						// fades it out; in the air it is stopped at once.
						_skidSoundRunning = false;
						_skidTargetVolume = 0;
					}
			}
		}
		else
		{
			if (SkidTrail != null)
				SkidTrail.enabled = false;

			if (SkidSound != null)
				if (SkidSound.isPlaying)
				{
					SkidSound.Stop();
					_skidTargetVolume = 0;
					_skidSoundRunning = false;
				}
		}

		// "bump" bump rubber noise when rejoining contact

		if (_inAir && onGround)
		{
			// Rebounce
			if (Time.time > _airTime + SuspensionAirMinimumTime)
				if (SuspensionBounceSound != null)
					SuspensionBounceSound.Play();

			_inAir = false; // Stop
		}
		else if (!onGround && !_inAir)
		{
			// In-air
			_inAir = true;
			_airTime = Time.time;
		}

		if (WheelVisualTransform != null)
		{
			WheelCollider.GetWorldPose(out var pos, out var rot);

			WheelVisualTransform.position = pos;
			WheelVisualTransform.rotation = rot;
		}
	}

	/// <summary>
	/// Runs every frame so the skid volume fades smoothly between physics steps, stopping the
	/// source once it reaches zero.
	/// </summary>
	public void DoUpdate()
	{
		if (SkidSound != null)
			if (SkidSound.isPlaying)
			{
				SkidSound.volume = Mathf.MoveTowards(SkidSound.volume,
					_skidTargetVolume, SkidSoundVelocity * Time.deltaTime);

				if (SkidSound.volume <= 0)
					SkidSound.Stop();
			}
	}
}
