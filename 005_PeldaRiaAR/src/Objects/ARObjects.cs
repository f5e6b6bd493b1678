using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.AR;
using UnityEngine;
using UnityEngine.Rendering;

#pragma warning disable 618

namespace PeldaRia.AR.Objects
{
	public class RiderRenderer : ARLaneObject
	{
		public struct ShaderID
		{
			public static int mainTex         = Shader.PropertyToID("_MainTex");
			public static int opacity         = Shader.PropertyToID("_Opacity");
			public static int colorCustom     = Shader.PropertyToID("_ColorCustom");
		}

		public struct AnimatorHash
		{
			public static int speed          = Animator.StringToHash("speed");
			public static int win            = Animator.StringToHash("win");
			public static int cadence        = Animator.StringToHash("cadence");
			public static int slope          = Animator.StringToHash("slope");
			public static int rideStop       = Animator.StringToHash("ride_stop");
			public static int randomizer     = Animator.StringToHash("randomizer");
			public static int difficultyMode = Animator.StringToHash("difficulity_mode");
			public static int padallingChanged = Animator.StringToHash("padalling_changed");
			public static int trainingPause  = Animator.StringToHash("training_pause");
			public static int trainingResume = Animator.StringToHash("training_resume");
			public static int look_left      = Animator.StringToHash("LookLeft");
			public static int look_right     = Animator.StringToHash("LookRight");
			public static int look_down      = Animator.StringToHash("LookDown");
			public static int blockIdle      = Animator.StringToHash("BlockIdle");
			public static int idleAnimSpeed  = Animator.StringToHash("IdleAnimationSpeed");

			public static int prestartIdle   = Animator.StringToHash("InPrestartIdle");
			public static int leaning = Animator.StringToHash("Leaning");
			public static int LiveSegmentFinishNormal1 = Animator.StringToHash("LiveSegmentFinish_Normal_HandRelax");
			public static int LiveSegmentFinishNormal2  = Animator.StringToHash("LiveSegmentFinish_Normal_BackPocket");
			public static int LiveSegmentFinishOvercome1 = Animator.StringToHash("LiveSegmentFinish_Overcome_BothHandsAir");
			public static int LiveSegmentFinishOvercome2  = Animator.StringToHash("LiveSegmentFinish_Overcome_OneHandAir");
		}

		public bool Male { get; protected set; }

		public Transform HeadBone { get; protected set; }

		public ARAvatarSetup AvatarSetup { get; protected set; }

		public float Cadence    { get; set; }
		public int   DifficultyLevel { get; set; }
		public float Power      { get; set; }
		public float Weight     { get; set; }
		public float Slope      { get; set; }
		/// <summary>
		/// True if ride is in warmup, false if ride is in normal mode
		/// </summary>
		public bool Warmup { get; set; }
		public bool WinAnimation { get; set; }

		public bool IsBraking { get; set; }
		private bool lastPauseState   = false;
		private bool lastWarmupState  = false;
		private int  lastDifficultyLevel = 0;

		private float lastSpeed           = 1.0f;
		private float lastVisibilitylevel = -1;

		private float lookTime;

		private float finishPassCadency = -1;
		/// <summary>
		/// Determines whether lock certain animations like pausing, speed modes, 
		/// idle animation, etc. is active. Should be true when waiting before
		/// the ride starts has ended.
		/// </summary>
		private bool  lockIdleAnimations;
		private float lastDiffLevelChange = float.MinValue;
		float        afterFinishTime;
		float        afterFinishFrame;
		float        finishPassSpeed;
		float		 afterFinishOffsetZ;

		private float[]   powerWindow = new float[PowerWindowSize];
		private float     lastPowerWinWrite = 0;
		private int       lastPowerWinIndex = 0;
		private float     PowerWinSum;
		private int		  powerPeakSum;
		private float     lastPowerPeak = float.MinValue;
		
		private readonly HashSet<Renderer> riderRenderesToUpdate = new HashSet<Renderer>();
		
		private const int   PowerWindowSize       = 10;
		private const float MinimalCadency        = 10;
		private const float Circumference         = 2.26823f; // [m]
		private const float AfterFinishRideInSec  = 5.0f; // [s]
		public const  float MaxLeanAngle          = 35f;
		public const  float MaxLeanAngleChange    = 60f;
		public const  float MaxTurnAngle          = 6f;
		public const  float MaxTurnAngleChange    = 10f;
		private const float LeaningMultiplierForAnimator = 0.01f; // decimal fraction from degree
		private const float LeaningAngle = 25f;
		private const float BreakingAngle = 10f;
		public  const float LeanAngleSoftStageLength = 15f;

		public bool Paused { get; set; } = true;
		public bool PauseWithTraining { get; protected set; }

		public GameObject BasicShadowGameObject
		{
			get { return basicShadowGameObject; }
			set
			{
				basicShadowGameObject = value;

				if (basicShadowGameObject != null)
				{
					basicShadowRenderer = basicShadowGameObject.GetComponent<Renderer>();
				}
				else
				{
					basicShadowRenderer = null;
				}
			}
		}

		public GameObject BasicAoGameObject
		{
			get { return basicAoGameObject; }
			set
			{
				basicAoGameObject = value;

				if (basicAoGameObject != null)
				{
					basicAoRenderer = basicAoGameObject.GetComponent<Renderer>();
				}
				else
				{
					basicAoRenderer = null;
				}
			}
		}

		Transform wheelFront   = null;
		Transform wheelRear    = null;
		private GameObject basicAoGameObject;
		private Renderer basicAoRenderer;
		private GameObject basicShadowGameObject;
		private Renderer basicShadowRenderer;

		RiderAnimationController animatorController;
		private Animator animator;
		private AnimatorDesynchronizer desync;

		#region Initialisation
		public void Initialize(bool male, bool pauseWithTraining = true, bool useNewAnimator = false, bool isMainRider = false)
		{			
			Male = male;
			PauseWithTraining = pauseWithTraining;
			if (useNewAnimator == true)
			{
				animatorController = this.gameObject.AddComponent<RiderAnimationController>();
			}
			else
			{
				animator = GetComponent<Animator>();

				// add second component which will desynchronize rider animator updates so not all riders are updated in each frame
				if (isMainRider == false)
				{
					desync = this.gameObject.AddComponent<AnimatorDesynchronizer>();
					desync.Init();					
				}
			}

			AvatarSetup = gameObject.AddComponent<ARAvatarSetup>();
			AvatarSetup.PartAddedAction = OnPartAdded;
            AvatarSetup.Init(true);
			AvatarSetup.GetWheels(ref wheelFront, ref wheelRear);
            AvatarSetup.SetNewAnimatorFF(useNewAnimator);

            if (TryGetComponent<PeldaRia.Assetbundles.CharacterMainSkeleton>(out var mainSkeleton))
            {
                var bones = mainSkeleton.BonesCharacter;
                if (bones != null && mainSkeleton.headIndex < bones.Length)
                {
                    HeadBone = bones[mainSkeleton.headIndex];
                }
            }
		}
		#endregion

		/// <summary>
		/// These helpers do nothing when the new animator controller is used, because animator then
		/// stays null.
		/// </summary>
		void SetAnimatorFloat(int hash, float value)
		{
			if (animator == null)
				return;

			if ( desync != null)
			{
				animator.SetFloat(hash, desync.GetDampedValue(hash, value));
			}
			else
			{
				animator.SetFloat(hash, value);
			}
			
		}

		void SetAnimatorTrigger(int hash, float minDelay = 0.05f, float maxDelay = 1.2f)
		{
			if (animator == null)
				return;

			if (desync != null)
			{
				desync.SetTriggerDelayed(animator, hash, minDelay, maxDelay);
			}
			else
			{
				animator.SetTrigger(hash);
			}
			
		}

		void SetAnimatorInteger(int hash, int value, float minDelay = 0.05f, float maxDelay = 1.2f)
		{
			if (animator == null)
				return;

			if (desync != null)
			{
				desync.SetIntegerDelayed(animator, hash, value, minDelay, maxDelay);
			}
			else
			{
				animator.SetInteger(hash, value);
			}
		
		}

		protected override void Awake( ) {
			base.Awake();

			// Use layer 9
			gameObject.layer = Layer;

			LoadingStopper = new System.Threading.CancellationTokenSource();
		}

		void OnDestroy()
		{
			LoadingStopper?.Cancel();
		}

		protected override void Update( ) {
			UpdateDiffciulityLevel();

			// Only offset cam height when there's a main rider trajectory
			PositionOffset = route.HasMainRiderTrajectory ? Vector3.zero : new Vector3(0, -route.CameraHeight, 0); // Move a little lower

			base.Update();

			// BETWEEN THESE TWO COMMENTS IS OLD CADENCE ANIMATION CONTROL
			if (animator != null)
			{
				if (IsBraking)
				{
					float actualLean    = Mathf.Abs(Lean.z);
					int   actualLeanSgn = Lean.z > 0 ? 1 : -1;

					if (actualLean < BreakingAngle) actualLean = 0;
					float futLean = Mathf.Abs(FutureLean.z);
					int   futSgn  = FutureLean.z > 0 ? 1 : -1;

					if (futLean < BreakingAngle) futLean = 0;

					// While braking, the animator uses whichever lean is larger, the current lean
					// or the upcoming one. It also keeps the current lean when its side is about
					// to flip. Leans under 10 degrees count as zero and fall back to a small fixed
					// 0.15.
					if (actualLean > futLean || (actualLean > 0 && actualLeanSgn != futSgn))
					{
                        // from -35 to 35 degree to -0.35 to 0.35 and also more comfortable to test in PeldaRia.ARSample
                        float l = actualLean > BreakingAngle ? Lean.z * LeaningMultiplierForAnimator : 0.15f;
						SetAnimatorFloat(AnimatorHash.leaning, l);
					}
					else
					{
                        // from -35 to 35 degree to -0.35 to 0.35 and also more comfortable to test in PeldaRia.ARSample
                        float l = futLean > BreakingAngle ? FutureLean.z * LeaningMultiplierForAnimator : 0.15f;
						SetAnimatorFloat(AnimatorHash.leaning, l);
					}
				}
				else
				{
                    // Outside braking, only leans beyond 25 degrees reach the animator, scaled to
                    // a fraction; for example, 30 degrees becomes 0.3.
                    float l = Mathf.Abs(Lean.z) > LeaningAngle ? Lean.z * LeaningMultiplierForAnimator : 0;
					// from -35 to 35 degree to -0.35 to 0.35 and also more comfortable to test in PeldaRia.ARSample
					SetAnimatorFloat(AnimatorHash.leaning, l);
				}

				if (!IsAtFinish)
				{
					SetAnimatorFloat(AnimatorHash.cadence, Cadence);
				}
				else
				{
					// The cadence at the finish is captured once, then lerped toward zero as
					// afterFinishTime grows. Because afterFinishTime is in seconds, the lerp
					// reaches zero after 1 s.
					if (finishPassCadency < 0)
						finishPassCadency = Cadence;

					SetAnimatorFloat(AnimatorHash.cadence, Mathf.Lerp(finishPassCadency, 0, afterFinishTime));
				}
                SetAnimatorFloat(AnimatorHash.slope, Slope * 100);
                SetAnimatorFloat(AnimatorHash.randomizer, UnityEngine.Random.value);
            }
			// BETWEEN THESE TWO COMMENTS IS OLD CADENCE ANIMATION CONTROL

			Vector3 blobRot4x4rot = new Vector3(90 + transform.localEulerAngles.z, 90f, 90f);

			// Lock rotation of shadow (and AO) to avoid following bike rotation
			if (basicShadowGameObject != null)
			{
				basicShadowGameObject.transform.localRotation = Quaternion.Euler( blobRot4x4rot );
			}
			else if (basicAoGameObject != null)
			{
				basicAoGameObject.transform.localRotation = Quaternion.Euler( blobRot4x4rot );
			}

			if (lastWarmupState != Warmup)
			{
				lastWarmupState = Warmup;

				if (!Warmup)
				{
					LockIdleAnimations = true;
				}
				else
				{
					if (animator != null)
					{
						SetAnimatorTrigger(AnimatorHash.rideStop);
					}
				}
			}

			float speed    = this.Speed;

			// A rider created with pauseWithTraining set to false keeps riding while the training
			// is paused.
			bool pause = Paused && PauseWithTraining;

			if (IsAtFinish)
			{
				if (afterFinishTime < AfterFinishRideInSec)
				{
					ManualVisibility = 1000f;

					float videoSpeed = videoSync.GetVideoSpeedAtDistance(Distance - AfterFinishRideInSec);

					// Both accumulators are zero only in the first frame past the finish. This
					// captures the speed once and fires the win trigger only once.
					if (afterFinishFrame == 0 && afterFinishOffsetZ == 0)
					{
						// MinimalCadency is used here as a fallback speed when the rider was
						// already stopped at the finish.
						finishPassSpeed = lastSpeed > 0 ? lastSpeed : MinimalCadency;
						if (animator != null && WinAnimation)
						{
							SetAnimatorTrigger(AnimatorHash.win);
						}
					}

					// do not pause after finish
					pause = false;

					afterFinishTime     += Time.deltaTime;
					afterFinishTime      = Math.Min(AfterFinishRideInSec, afterFinishTime);
					// Speed falls linearly from the speed at the finish to zero over 5 s. The
					// frame advance converts speed into video frames at 29.97 fps, scaled by the
					// video speed.
					speed                = Mathf.Lerp(finishPassSpeed, 0f, afterFinishTime / AfterFinishRideInSec);
					afterFinishFrame    += speed / videoSpeed * Time.deltaTime * 29.97f;

					float lastFrame = frame;

					frame = Math.Min((float) (videoSync.LastVideoFrame - 1), videoSync.GetVideoFrameAtDistance(Distance) + afterFinishFrame);
					// Once the video frame is clamped at its last frame, the rider keeps moving
					// forward through a Z offset instead.
					if (frame == lastFrame)
					{
						afterFinishOffsetZ += speed * Time.deltaTime;
					}
				}
				else
				{
					if (animator != null && speed > 0)
					{
						SetAnimatorTrigger(AnimatorHash.rideStop);
					}

					afterFinishTime += Time.deltaTime;
					speed = 0;

					// After the soft stage of 15 s past the finish, the forced visibility is
					// released.
					if (afterFinishTime > LeanAngleSoftStageLength)
					{
						ManualVisibility = -1;
					}
					else
					{
						ManualVisibility = 1000f;
					}
				}

				PositionOffset.z = afterFinishOffsetZ;

				// for scale chage inside Update() because rider is updated later than route - scale change in the same frame as ride started causes
				// rider scale changing with delay while it needs sync
				transform.localScale = Vector3.one * route.RiderScale;

				// explicitly call UpdateTransform after moving forward (otherwise rider position would be updated only on next frame)
				UpdateTransform();
			}
			else
			{
				// for scale chage inside Update() because rider is updated later than route - scale change in the same frame as ride started causes
				// rider scale changing with delay while it needs sync
				transform.localScale = Vector3.one * route.RiderScale;

				if (pause)
				{
					speed = 0;
				}

				ManualVisibility    = 0f;
				afterFinishTime     = 0;
				afterFinishFrame    = 0;
				afterFinishOffsetZ  = 0;
				PositionOffset.z    = 0;

				if (Time.time > lookTime)
				{
					PlanNextLook();

					// do not play idle-look-around animations because rider was not told to stop the sprint yet, he's still swaying on his bike
					if (animator != null && animator.GetBool(AnimatorHash.prestartIdle))
						return;

					int animType = UnityEngine.Random.Range( 0, 3 );

					if (animator != null)
					{
						switch( animType )
						{
							case 0:
							SetAnimatorTrigger(AnimatorHash.look_down, 0.05f, 1.2f);
							break;
							case 1:
							SetAnimatorTrigger(AnimatorHash.look_left, 0.05f, 1.2f);
							break;
							case 2:
							SetAnimatorTrigger(AnimatorHash.look_right, 0.05f, 1.2f);
							break;
						}
					}
				}
			}

			if (pause != lastPauseState)
			{
				if (animator != null)
				{
					if (lastPauseState)
					{
						SetAnimatorTrigger(AnimatorHash.trainingResume, 0.05f, 0.6f);
					}
					else
					{
						SetAnimatorTrigger(AnimatorHash.trainingPause, 0.05f, 0.6f);
					}
				}

				lastPauseState = pause;
			}
			
			// lastSpeed is set to -1 on disable, so on the next enable this block always runs
			// again and resends the speed.
			if (lastSpeed != speed)
			{
				if (animator != null)
				{
					SetAnimatorFloat(AnimatorHash.speed, speed);

					// rider pauses in runtime and was not paused in menu - play ride_stop animation
					if (speed == 0 && lastSpeed > 0 && !lastPauseState)
					{
						SetAnimatorTrigger(AnimatorHash.rideStop, 0.05f, 0.6f);
					}
				}

				if (animatorController != null)
				{
					animatorController.UpdateInternalData(Cadence, speed);
				}

				lastSpeed = speed;
			}
			
			// use DifficultyLevel animations
			// rider is not paused (but lastSpeed can be > 0 in this frame (so speed is > 0), wait for next)
			if (lastSpeed > 0 && lastDifficultyLevel != DifficultyLevel && !lastPauseState && !Warmup && Math.Abs(Time.time - lastDiffLevelChange) > 2f)
			{
				lastDifficultyLevel = DifficultyLevel;
				if (animator != null)
				{
					SetAnimatorInteger(AnimatorHash.difficultyMode, lastDifficultyLevel);
					SetAnimatorTrigger(AnimatorHash.padallingChanged);
				}

				lastDiffLevelChange = Time.time;
			}

			// All avatar renderers visibility update
			if (lastVisibilitylevel != VisibilityLevel)
			{
				foreach (var renderer in AvatarSetup.AllRenderers)
				{
					if (renderer != null)
					{
						renderer.enabled = VisibilityLevel > 0;
					}
				}
				UpdateRiderRenderersAlpha(AvatarSetup.AllRenderers);
				UpdateBasicShadowRendererAlpha();
				UpdateAoRendererAlpha();
				
				// reset list, we've updated all renderers anyway
				riderRenderesToUpdate.Clear();

				lastVisibilitylevel = VisibilityLevel;
			}
			else if (riderRenderesToUpdate.Count > 0)
			{
				foreach (var renderer in riderRenderesToUpdate)
				{
					renderer.enabled = VisibilityLevel > 0;
				}

				UpdateRiderRenderersAlpha(riderRenderesToUpdate);
				riderRenderesToUpdate.Clear();
			}
		}

		private void OnDisable()
		{
			lastSpeed = -1;
		}

		private void FixedUpdate()
		{
			// do not rotate wheels if bike is not moving
			if (animator != null && !Paused && Speed > 0 && !animator.GetBool(AnimatorHash.prestartIdle))
			{
				// The wheel turn per step is speed divided by circumference, in revolutions. For
				// example, 10 m/s gives about 4.41 rev/s, or about 31.7 degrees in a 0.02 s step.
				float angle = 360 * (Speed / Circumference) * Time.fixedDeltaTime;
				wheelFront.transform.Rotate(Vector3.right, angle);
				wheelRear .transform.Rotate(Vector3.right, angle);
			}
		}

		void OnEnable()
		{
			PlanNextLook();
			if (animator != null)
			{
				SetAnimatorFloat(AnimatorHash.randomizer, UnityEngine.Random.value);
				
				SetAnimatorInteger(AnimatorHash.difficultyMode, lastDifficultyLevel, 0.05f, 0.6f);

				if ( lastPauseState )
				{
					SetAnimatorTrigger(AnimatorHash.trainingPause, 0.05f, 0.6f);
				}
				else
				{
					// Go to running animation - if previous animation was paused - shader view showed wrong animation ---> so trigger a non-paused animation here
					SetAnimatorTrigger(AnimatorHash.padallingChanged, 0.05f, 0.6f);
				}

				animator.SetBool(AnimatorHash.blockIdle, LockIdleAnimations);
			}
		}

		protected void Start( ) {
			if (animator != null)
			{
				SetAnimatorFloat(AnimatorHash.randomizer, UnityEngine.Random.value);
				SetAnimatorFloat(AnimatorHash.idleAnimSpeed, UnityEngine.Random.Range(0.667f, 1.333f));
			}

			PlanNextLook();
		}

		public bool LockIdleAnimations
		{
			get { return lockIdleAnimations; }
			set
			{
				if (value != lockIdleAnimations)
				{
					if (animator != null)
					{
						animator.SetBool(AnimatorHash.blockIdle, value);
					}

					lockIdleAnimations = value;
				}
			}
		}

		void PlanNextLook() {
			// The next look-around is planned 12 to 180 s ahead.
			lookTime = Time.time + UnityEngine.Random.Range( 2 * 6.0f, 2 * 90.0f );

			if (animator != null)
			{
				SetAnimatorFloat(AnimatorHash.idleAnimSpeed, UnityEngine.Random.Range(0.667f, 1.333f));
			}
		}

		public System.Threading.CancellationTokenSource LoadingStopper { get; set; }

        public void TriggerLiveSegmentFinishAnimation(bool competitorBeaten)
        {
            int[] normalAnimations = {AnimatorHash.LiveSegmentFinishNormal1, AnimatorHash.LiveSegmentFinishNormal2};
            int[] overcomeAnimations = {AnimatorHash.LiveSegmentFinishOvercome1, AnimatorHash.LiveSegmentFinishOvercome2};

            int[] animations = competitorBeaten ? overcomeAnimations : normalAnimations;

            // A new System.Random is created on every call.
            var randomizer = new System.Random();
            var randomHash = animations[randomizer.Next(animations.Length)];

            if (animator != null)
            {
                animator.CrossFade(randomHash, 1f);
            }

        }

        private void UpdateDiffciulityLevel()
		{
			// power to weight is W/kg
            // limits for difficulty levels
			// easy = < 2
			// hard = 2 - 8
			// peak = > 8

			// power to weight should not be taken to much into account
			// an average person of 80kg can reach 400W so it is misleading

			// also too high (as given by Power API) power (sprint) can have oscilations
			// power value in the middle (12s window of sprint) is correct when happend
            // so the new system is, we count window average to be the reference
            // then check, when peak is 20% bigger over reference, we count it as attack / peek
            // but only if power to weight >= 2
            // then 3 times attack and we count it as sprint = i peak
			// only upper part of W / kg under this rule, it is kept regarding original

			// new condition was added = Power / Weight > 2
			// window has 12s and rider moves with tick each 2s
			// so small power (smaller than windows average) may not change average reference,
			// so it lowers peak historically, but it can switch from easy to hard if changed
			// to normal >2W to have this rule regulare it is done just by 1s in time (set below)

			float avgPower = PowerWinSum / PowerWindowSize;

			// A slot is written at most once per second, so the ten-slot ring covers about the
			// last ten seconds. The oldest value is subtracted before being overwritten, which
			// keeps PowerWinSum equal to the sum of the slots without rescanning them.
			if ( Math.Abs(Time.time - lastPowerWinWrite ) >= 1 )
			{
				lastPowerWinIndex++;
				lastPowerWinIndex %= PowerWindowSize;
				PowerWinSum -= powerWindow[ lastPowerWinIndex ];
				powerWindow[ lastPowerWinIndex ] = Power;
				PowerWinSum += Power;
				lastPowerWinWrite = Time.time;

				// also update average for reference
				avgPower = PowerWinSum / PowerWindowSize;

				// check peaks under new rule
				if ( Power > avgPower * 1.2f && Power / Weight > 2 )
				{
					powerPeakSum++;
				}
				else
				{
					powerPeakSum = 0;
				}
			}
			// Level 2 is set by any of three things: more than 8 W/kg, three peaks in a row (a
			// count above 2), or a jump to more than three times the average while above 2 W/kg.
			// Weight must be non-zero, otherwise the division gives infinity or NaN.
			if ( Power / Weight > 8 || powerPeakSum > 2 || (Power > avgPower * 3.0f && Power / Weight > 2 ) )
			{
				lastPowerPeak = Time.time;
			}

			// Level 2 lasts for 2 s after the last time a peak condition was met. Starting
			// lastPowerPeak at float.MinValue keeps the level off until the first real peak.
			if (Math.Abs(Time.time - lastPowerPeak) < 2)
			{
				DifficultyLevel = 2;
			}
			else if (Power / Weight > 2)
			{
				DifficultyLevel = 1;
			}
			else
			{
				DifficultyLevel = 0;
			}
		}

		private void UpdateRiderRenderersAlpha(IList<Renderer> renderers)
		{
			MaterialPropertyBlock block = new MaterialPropertyBlock();

			foreach (var renderer in renderers)
			{
				UpdateRiderRendererAlpha(renderer, block);
			}
		}

		private void UpdateRiderRenderersAlpha(HashSet<Renderer> renderers)
		{
			MaterialPropertyBlock block = new MaterialPropertyBlock();

			foreach (var renderer in renderers)
			{
				UpdateRiderRendererAlpha(renderer, block);
			}
		}

		void UpdateRiderRendererAlpha(Renderer renderer, MaterialPropertyBlock block)
		{
			if (renderer == null)
				return;

			renderer.GetPropertyBlock(block);
			block.SetFloat(ShaderID.opacity, VisibilityLevel);
			renderer.SetPropertyBlock(block);
		}

		private void UpdateBasicShadowRendererAlpha()
		{
			if (basicShadowRenderer == null)
				return;

			MaterialPropertyBlock block = new MaterialPropertyBlock();
			basicShadowRenderer.GetPropertyBlock(block);
			block.SetFloat(ShaderID.opacity, VisibilityLevel);
			basicShadowRenderer.SetPropertyBlock(block);
		}

		private void UpdateAoRendererAlpha()
		{
			if (basicAoRenderer == null)
				return;

			MaterialPropertyBlock block = new MaterialPropertyBlock();
			basicAoRenderer.GetPropertyBlock(block);
			block.SetFloat(ShaderID.opacity, VisibilityLevel);
			basicAoRenderer.SetPropertyBlock(block);
		}

		/// <summary>
		/// Parts can arrive after Initialize, so their renderers are queued and get their
		/// visibility and opacity set in the next Update.
		/// </summary>
		private void OnPartAdded(ARAvatarSetup.UsedPartData partData)
		{
			foreach (var r in partData.AllRenderers)
				riderRenderesToUpdate.Add(r);
		}
	}

	public class SimpleRendererObject : ARObject
	{
		Renderer[] renderers;

		void Start( )
		{
			List<Renderer> renderersList = new List<Renderer>();

			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null)
			{
				renderersList.Add(renderer);
			}

			foreach (var childRenderer in GetComponentsInChildren<Renderer>())
			{
				if (childRenderer != null)
				{
					renderersList.Add(childRenderer);
				}
			}

			renderers = renderersList.ToArray();
		}

		protected override void Update() {
			base.Update();

			// The renderers array is filled in Start, so Update must not run before Start.
			foreach( Renderer renderer in renderers ) {
				renderer.enabled = VisibilityLevel > 0 && !IsSound;
			}
		}
	}
}
