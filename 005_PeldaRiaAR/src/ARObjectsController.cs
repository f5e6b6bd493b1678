/*
 * Places AR objects over a playing route video and keeps them in step with the current frame.
 * Update reads the video frame each tick and moves the AR camera along the route, or the panorama
 * camera when a panorama is shown. It then derives the visible frame and distance window and
 * refreshes trajectory segments, static objects and every registered ARObject, in that order.
 * Static objects get scene instances only while in range: chunk segments are downloaded first,
 * creation is throttled until preparation finishes, and models of hidden objects are unloaded. All
 * updates share cameraPositionOffset, which shifts the world so the camera sits at a fixed point,
 * and SetArRoute must run before Update does any work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using CaliburnIoC = Caliburn.Micro.IoC;
using PeldaRia.AR.Objects;
using PeldaRia.Maths;
using PeldaRia.Utils;
using PeldaRia.Video;
using PeldaRia.Logging;
using PeldaRia.UI.Controller;
using System.Threading.Tasks;
using System.Threading;

namespace PeldaRia.AR
{
	public abstract class ARObjectsController : MonoBehaviourWithLog
	{
		/// <summary>
		/// Per-entry record for a data-defined object. A scene instance (ArObject) exists only
		/// while the entry is in the visible window, and the flags track why it may still be
		/// pending.
		/// </summary>
		protected class StaticObject
		{
			public StaticObject(ARObjectData data, string filePath, float frame)
			{
				this.Data = data;
				this.FilePath = filePath;
				this.Frame = frame;
				// Keys are sorted by frame once here, because TryGetTimeTransform scans them in
				// ascending order.
				this.TimeTransforms = GetSortedTimeTransforms(data.TimeData);
				this.IsChunkSegment = data.IsChunkSegment();
				this.IsSound = data.IsSound;
				this.IsMaskObject = data.IsMaskObject;
			}

			public ARObjectData Data { get; private set; }
			/// <summary>
			/// Settable because chunk segments may start without a path; UpdateChunkSegmentDownload
			/// fills it with the download result, or with CustomUrl when that is not an http, https
			/// or ftp URL.
			/// </summary>
			public string FilePath { get; set; }
			public float Frame { get; private set; }
			public ARObjectTimeTransform[] TimeTransforms { get; private set; }
			public bool IsChunkSegment { get; private set; }
			public bool IsSound { get; private set; }
			public bool IsMaskObject { get; private set; }
			public bool IsVisible;
			public bool IsModelLoading;
			public bool HasDeferredCreation;
			public ARObject ArObject;

			public Task<string> DownloadingTask;
			public bool IsDownloading;

			/// <summary>
			/// Loading only counts while visible, so an out-of-range entry with a pending download
			/// or deferred creation never holds back IsStaticObjectsPrepared.
			/// </summary>
			public bool IsLoading => IsVisible && (IsModelLoading || HasDeferredCreation || IsDownloading);
		}

		/// <summary>
		/// Holds a trajectory mesh and its position at creation; UpdateTrajectory re-places the
		/// mesh each frame at Position minus cameraPositionOffset.
		/// </summary>
		protected class Segment
		{
			public GameObject GameObject;
			public Vector3 Position;

			public Segment(GameObject gameObject, Vector3 position)
			{
				this.GameObject = gameObject;
				this.Position = position;
			}
		}

		/// <summary>
		/// Fixed point where UnityCamera sits. The route camera position at frame f minus
		/// cameraPositionOffset lands here; for example, a camera at (500, 20, 300) gives an offset
		/// of (500, 120, 300), and 500,20,300 minus that is (0, -100, 0).
		/// </summary>
		private readonly Vector3 CameraOriginOffset = Vector3.up * -100;

		protected List<ARObject> arObjects = new List<ARObject>();
		protected List<StaticObject> staticObjects = new List<StaticObject>();
		/// <summary>
		/// Rebuilt on every UpdateStaticObjects call: it is cleared at the start and then handed to
		/// the unloader when not empty.
		/// </summary>
		protected HashSet<string> staticObjectsToUnload = new HashSet<string>();
		/// <summary>
		/// Keyed by slam segment index, so UpdateTrajectory can tell which visible segments already
		/// have a mesh.
		/// </summary>
		protected Dictionary<int, Segment> trajectorySegments = new Dictionary<int, Segment>();

		/// <summary>
		/// Starts at 1, so IsMultilap stays false until SetMultiLap is given a count above 1.
		/// </summary>
		protected int lapCount = 1;

		protected abstract Task<string> GetChunkSegmentFileAsync(string url, CancellationToken ct = default(CancellationToken));

		/// <summary>
		/// Evaluated on each access: routes with lightings get the environment variant, and
		/// anything without a route, or with a route that has no lightings, gets the older
		/// material.
		/// </summary>
		protected Material MatShadow
		{
			get
			{
				if (Route == null || !Route.HasLightings)
				{
					return matShadowOld;
				}
				else
				{
					return matShadowEnviro;
				}
			}
		}

		/// <summary>
		/// Raised by the low-memory callback, consumed by the next UpdateStaticObjects call and
		/// then reset at its end.
		/// </summary>
		protected bool unloadUnusedStaticObjects = false;
		protected Material matShadowOld;
		protected Material matShadowEnviro;
		protected Material matModelMask;

		protected IVideoPlayer videoPlayer;
		protected IVideoSync videoSync;
		/// <summary>
		/// While false, static object creation is capped at two per frame; it turns true once no
		/// visible non-chunk static object is loading, and then stays true.
		/// </summary>
		private bool isStaticObjectsPrepared;
		/// <summary>
		/// Created lazily on the first chunk download, shared by all downloads, and cancelled and
		/// disposed in OnDestroy.
		/// </summary>
		private CancellationTokenSource chunksDownloadCts;

		public virtual bool IsPrepared => isStaticObjectsPrepared;

		public Camera UnityCamera { get; protected set; }
		public float FrameIndexDistanceCorrection { get; set; }

		protected Vector3 cameraPositionOffset;

		// Predefined Prefabs
		public GameObject BikerFemalePrefab => ARModelLoader.GetBikerFemaleTrainingPrefab();

		public GameObject BikerMalePrefab => ARModelLoader.GetBikerMaleTrainingPrefab();

		public GameObject BikerBasicShadow => ARModelLoader.GetBikerBasicShadowPrefab();

		public GameObject BikerAmbientShadow => ARModelLoader.GetBikerAmbientShadowPrefab();


		public GameObject RunnerFemalePrefab => ARModelLoader.GetRunnerFemaleTrainingPrefab();

		public GameObject RunnerMalePrefab => ARModelLoader.GetRunnerMaleTrainingPrefab();

		//Panorama
		private GameObject panoramaObject;
		private Material panoramaMaterial;
		private Material skyboxMaterialBackup;

		// Depth mask
		protected GameObject trajectoryObject;
		protected double lapLength;

		public ARRoute Route { get; private set; }
		protected float CameraDistance { get; private set; }
		protected float MinVisibleDistance { get; private set; }
		protected float MaxVisibleDistance { get; private set; }

		public float TargetCameraDistance { get; private set; }

		public ARPanorama SelectedPanorama { get; private set; }

		public Camera PanoramaCamera { get; private set; }

		public bool PassedPanorama { get; set; }
		public bool IsMultilap => lapCount > 1;

		private GameObject camGo;
		/// <summary>
		/// Objects are parked here when created, until their own update moves them.
		/// </summary>
		protected static readonly Vector3 DefaultObjectPosition = new Vector3(x: 0.0f, y: 1000.0f, z: 0.0f);

		/// <summary>
		/// Route-relative video frames of this Update and the previous one. TryGetTimeTransform
		/// interpolates at currentFrame, and CheckPlaySound looks for a crossing between the two.
		/// </summary>
		private float currentFrame;
		private float previousFrame;

		/// <summary>
		/// lapLength is the distance added for frames past the last video frame in
		/// GetDistanceForVideoFrameUnwrapped.
		/// </summary>
		public void SetMultiLap(int lapCount, double lapLength)
		{
			this.lapCount = lapCount;
			this.lapLength = lapLength;
		}

		/// <summary>
		/// Only the first panorama saves the scene skybox and swaps in panoramaMaterial. Later
		/// calls just change the texture, so the backup keeps the original skybox. Route must be
		/// set, since the pose uses the route camera rotation at the panorama frame.
		/// </summary>
		public virtual void ShowPanorama(ARPanorama panorama)
		{
			if (panorama == null || panorama.Texture == null)
			{
				return;
			}

			if (SelectedPanorama == null)
			{
				// store original skybox material
				skyboxMaterialBackup = RenderSettings.skybox;
				RenderSettings.skybox = panoramaMaterial;
			}

			// After the swap above, the active skybox is panoramaMaterial, so the texture lands on
			// the panorama material.
			RenderSettings.skybox.SetTexture("_MainTex", panorama.Texture);

			SelectedPanorama = panorama;

			// The field of view is reset to 60 degrees on every show.
			panoramaObject.SetActive(true);
			PanoramaCamera.fieldOfView = 60.0f;

			// set camera position relative to the camera in the scene
			panoramaObject.transform.position = GetCameraPosition(panorama.Frame) + Route.GetCameraRotation(panorama.Frame) * panorama.Matrix.ExtractPosition();
			// rotation of the camera in the scene times the rotation offset of the panorama
			panoramaObject.transform.rotation = Route.GetCameraRotation(panorama.Frame) * panorama.Matrix.ExtractRotation();

			// HidePanorama leaves this flag as it is.
			PassedPanorama = true;

			if (videoPlayer != null)
			{
				videoPlayer.SetVideoRendererEnabled(false);
			}
		}

		/// <summary>
		/// Does nothing without a selected panorama; otherwise it deactivates the panorama camera
		/// object and puts the saved skybox back.
		/// </summary>
		public virtual void HidePanorama()
		{
			if (SelectedPanorama == null)
			{
				return;
			}

			panoramaObject.SetActive(false);

			// restore skybox
			RenderSettings.skybox = skyboxMaterialBackup;

			SelectedPanorama = null;
		}

		/// <summary>
		/// Loads the three depth and shadow materials from Resources, resolves the video player
		/// from the IoC container, and then builds the AR camera and the panorama camera.
		/// </summary>
		protected virtual void Awake()
		{
			LowMemoryWarning.lowMemory += OnLowMemoryWarning;

			//material suply
			this.matShadowOld = Resources.Load<Material>("Materials/RouteShadowsDepth");
			this.matShadowEnviro = Resources.Load<Material>("Materials/RouteShadowsDepthEnviro");
			this.matModelMask = Resources.Load<Material>("Materials/ModelDepth");

			this.videoPlayer = CaliburnIoC.Get<IVideoPlayer>();

			SetupCamera();

			SetupPanorama();
		}


		/// <summary>
		/// Unsubscribes from the static low-memory event and cancels any chunk downloads still
		/// running, so their results are never waited on.
		/// </summary>
		protected virtual void OnDestroy()
		{
			LowMemoryWarning.lowMemory -= OnLowMemoryWarning;

			if (chunksDownloadCts != null)
			{
				chunksDownloadCts.Cancel();
				chunksDownloadCts.Dispose();
			}
		}

		/// <summary>
		/// The camera draws only the depth layer and clears nothing, so it draws on top of whatever
		/// lower-depth cameras already rendered; depth 1 sets its place in that order.
		/// </summary>
		protected virtual void SetupCamera()
		{
			// Setup ARCamera
			camGo = new GameObject("ARCamera");
			camGo.transform.parent = this.transform;

			UnityCamera = camGo.AddComponent<Camera>();
			UnityCamera.cullingMask = 1 << ARObject.depthCameraLayer;
			UnityCamera.clearFlags = CameraClearFlags.Nothing;
			UnityCamera.depth = 1.0f;
		}

		public virtual Quaternion GetPanoramaRotation()
		{
			return SelectedPanorama.Matrix.ExtractRotation();
		}

		public virtual Vector3 GetPanoramaPosition()
		{
			return SelectedPanorama.Matrix.ExtractPosition();
		}

		/// <summary>
		/// Guarded by null checks, so repeated calls reuse the existing object and material, but
		/// the panorama object is deactivated every time.
		/// </summary>
		private void SetupPanorama()
		{
			// Setup Panoramabackground
			if (panoramaObject == null)
			{
				panoramaObject = new GameObject("Panorama", typeof(ClearWithSkybox));
				PanoramaCamera = panoramaObject.AddComponent<Camera>();

				// ClearWithSkybox is added with the object on the line above, so this flag is set
				// after it.
				PanoramaCamera.clearFlags = CameraClearFlags.Nothing; // this has to be set after ClearWithSkybox has been added
				PanoramaCamera.depth = 99.0f; // after main camera and video
				PanoramaCamera.cullingMask = 1 << ARObject.depthCameraLayer; // only render RouteObjects,   
				panoramaObject.transform.SetParent(gameObject.transform);
			}

			// default inactive 
			panoramaObject.SetActive(value: false);

			if (panoramaMaterial == null)
			{
				panoramaMaterial = new Material(Shader.Find("Skybox/Panorama"));
			}
		}

		/// <summary>
		/// Builds the game object for the data's type and registers it. Returns null for a Custom
		/// object whose model is not loaded yet; the caller then keeps it pending.
		/// </summary>
		protected ARObject CreateARObject(ARObjectData data, string filePath)
		{
			ARObjectType type = (ARObjectType)data.ObjectTypeId;
			float distance = data.Distance;
			// A null frame makes AddArObject skip ForceSetFrame.
			float? frame = data.IsFrameValid() ? data.Frame : (float?)null;
			Vector3 positionOffset = data.PositionOffset.ToUnityVector();
			Vector3 rotationOffset = data.RotationOffset.ToUnityVector();
			Vector3 scale = data.Scale.ToUnityVector();
			float manualVisibility = data.ManualVisibility;
			string customUrl = data.CustomUrl;
			var timeData = data.TimeData;
			var isSound = data.IsSound;
			var playSoundFrame = data.PlaySoundFrame;
			var isMaskObject = data.IsMaskObject;

			GameObject arGameObject = null;
			bool hasScaleFromModelFile = false;
			switch (type)
			{
				case ARObjectType.Sign:
					arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/RouteSign/RouteSign"));
					break;

				// When a model path is given but the model is not loaded, the built-in gate is
				// used and dropped to the ground. yOffset is the camera height, or the camera y
				// minus the main rider y at the object's frame; for example, 12.5 minus 11.0 gives
				// an offset of (0, -1.5, 0). The built-in model is turned -90 degrees about x and
				// its data scale is discarded.
				case ARObjectType.SplitGate:
					if (!string.IsNullOrEmpty(filePath))
					{
						var prefab = ARCustomModelLoader.GetModel(filePath);

						if (prefab == null)
						{
							arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/Gate/SplitGate"));
							var yOffset = Route.CameraHeight;

							if (data.IsFrameValid() && Route.HasMainRiderTrajectory)
							{
								yOffset = Route.GetCameraPosition(data.Frame).y - Route.GetMainRiderPosition(data.Frame).y;
							}

							positionOffset = Vector3.up * yOffset * -1;
							rotationOffset = new(-90, 0, 0);
							scale = Vector3.one;
						}
						else
						{
							arGameObject = UnityEngine.Object.Instantiate(prefab);
							hasScaleFromModelFile = true;

							// A scale of exactly one counts as unset, so the model file's own
							// local scale is used instead.
							if (scale == Vector3.one)
							{
								scale = prefab.transform.localScale;
							}
						}

					}
					else
					{
						arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/Gate/SplitGate"));
					}

					break;

				// Same fallback and scale rules as the split gate, using the finish gate model.
				case ARObjectType.FinishGate:
					if (!string.IsNullOrEmpty(filePath))
					{
						var prefab = ARCustomModelLoader.GetModel(filePath);

						if (prefab == null)
						{
							arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/Gate/FinishGate"));

							var yOffset = Route.CameraHeight;
							if (data.IsFrameValid() && Route.HasMainRiderTrajectory)
							{
								yOffset = Route.GetCameraPosition(data.Frame).y - Route.GetMainRiderPosition(data.Frame).y;
							}

							positionOffset = Vector3.up * yOffset * -1;
							rotationOffset = new(-90, 0, 0);
							scale = Vector3.one;
						}
						else
						{
							arGameObject = UnityEngine.Object.Instantiate(prefab);
							hasScaleFromModelFile = true;

							if (scale == Vector3.one)
							{
								scale = prefab.transform.localScale;
							}
						}

					}
					else
					{
						arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/Gate/FinishGate"));
					}

					break;

				case ARObjectType.Bariccade:
					arGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Models/Barricade/Barricade"));
					break;

				// The primitive uses the shadow material, receives shadows but casts none, so it
				// only shows shadows that fall on it.
				case ARObjectType.Sphere:
					arGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
					var shadowingMaterial = MatShadow;
					arGameObject.GetComponent<MeshRenderer>().material = shadowingMaterial;
					arGameObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
					arGameObject.GetComponent<MeshRenderer>().receiveShadows = true;
					break;

				case ARObjectType.Box:
					arGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
					var shadowingMaterialSp = MatShadow;
					arGameObject.GetComponent<MeshRenderer>().material = shadowingMaterialSp;
					arGameObject.GetComponent<MeshRenderer>().shadowCastingMode = ShadowCastingMode.Off;
					arGameObject.GetComponent<MeshRenderer>().receiveShadows = true;
					break;

				// Custom models exist only once loaded; a null prefab makes the whole call return
				// null.
				case ARObjectType.Custom:
					{
						var prefab = ARCustomModelLoader.GetModel(filePath);

						if (prefab == null)
						{
							return null;
						}

						// don't instantiate chunk segment objects for v2 (because the models are instantiated by ModelLoader and we don't need them)
						if (data.CustomUrl.Contains("chunk_segment") && Route.Version == 2)
						{
							arGameObject = prefab;
						}
						else
						{
							arGameObject = UnityEngine.Object.Instantiate(prefab);
						}

						// This flag makes AddArObject receive customUrl; built-in models get null.
						hasScaleFromModelFile = true;

						// Only routes before version 2 take the model's scale when the data scale
						// is one.
						if (Route.Version < 2)
						{
							if (scale == Vector3.one)
							{
								scale = arGameObject.transform.localScale;
							}
						}

						break;
					}
			}

			ConfigureArGameObject(arGameObject);

			return AddArObject(arGameObject, type, distance, frame, positionOffset,
							   rotationOffset, scale, manualVisibility,
							   hasScaleFromModelFile ? customUrl : null,
							   timeData,
							   isSound,
							   playSoundFrame,
							   isMaskObject);
		}

		/// <summary>
		/// Creates an object from a built-in resource path with no time keys and no sound
		/// (playSoundFrame -1), and returns null when the resource is missing.
		/// </summary>
		protected ARObject CreateARObject(string path,
			float distance,
			float? frame,
			Vector3 positionOffset,
			Vector3 rotationOffset,
			Vector3 scale,
			float manualVisibility)
		{
			var prefab = Resources.Load<GameObject>(path);

			if (prefab == null)
			{
				return null;
			}

			var arGameObject = UnityEngine.Object.Instantiate(prefab);
			ConfigureArGameObject(arGameObject);

			return AddArObject(arGameObject, ARObjectType.Custom, distance, frame, positionOffset, rotationOffset, scale, manualVisibility, customUrl: null, timeData: null, isSound: false, playSoundFrame: -1.0f, isMaskObject: false);
		}

		/// <summary>
		/// Every descendant, including inactive ones, is moved to the depth layer, because both
		/// cameras cull everything else. The object is then parented here and parked at
		/// DefaultObjectPosition.
		/// </summary>
		private void ConfigureArGameObject(GameObject arGameObject)
		{
			// Set all children of the ARObject to our depth layer
			arGameObject.layer = ARObject.depthCameraLayer;
			foreach (var aTransform in arGameObject.GetComponentsInChildren<Transform>(true))
			{
				aTransform.gameObject.layer = ARObject.depthCameraLayer;
			}

			arGameObject.transform.parent = this.transform;
			arGameObject.transform.position = DefaultObjectPosition;
		}

		/// <summary>
		/// Attaches the SimpleRendererObject that drives the object and copies in every setting,
		/// including the route, video sync and player. Adding it to arObjects is what makes
		/// UpdateObjects update it each frame.
		/// </summary>
		private ARObject AddArObject(GameObject arGameObject,
			ARObjectType objType,
			float distance,
			float? frame,
			Vector3 positionOffset,
			Vector3 rotationOffset,
			Vector3 scale,
			float manualVisibility,
			string customUrl,
			ARObjectTimeTransformData[] timeData,
			bool isSound,
			float playSoundFrame,
			bool isMaskObject)
		{
			var simpleRendererObject = arGameObject.AddComponent<SimpleRendererObject>();
			simpleRendererObject.ObjectType = objType;
			simpleRendererObject.Distance = distance;
			simpleRendererObject.PositionOffset = positionOffset;
			simpleRendererObject.RotationOffset = rotationOffset;
			simpleRendererObject.Scale = scale;
			simpleRendererObject.ManualVisibility = manualVisibility;
			simpleRendererObject.CustomUrl = customUrl;
			simpleRendererObject.IsSound = isSound;
			simpleRendererObject.PlaySoundFrame = playSoundFrame;
			simpleRendererObject.IsMaskObject = isMaskObject;
			simpleRendererObject.Route = Route;
			simpleRendererObject.VideoSync = this.videoSync;
			simpleRendererObject.VideoPlayer = this.videoPlayer;
			if (frame.HasValue)
			{
				simpleRendererObject.ForceSetFrame(frame.Value);
			}

			simpleRendererObject.TimeTransforms = GetSortedTimeTransforms(timeData);

			arObjects.Add(simpleRendererObject);
			return simpleRendererObject;
		}

		/// <summary>
		/// A null input stays null. Otherwise the keys are converted to Unity vectors and ordered
		/// by frame; OrderBy is stable, so keys with equal frames keep their input order.
		/// </summary>
		private static ARObjectTimeTransform[] GetSortedTimeTransforms(ARObjectTimeTransformData[] timeData)
		{
			if (timeData is null)
			{
				return null;
			}

			return timeData.Select(x => new ARObjectTimeTransform()
			{
				Distance = x.Distance,
				Frame = x.Frame,
				PositionOffset = x.PositionOffset.ToUnityVector(),
				RotationOffset = x.RotationOffset.ToUnityVector(),
				Scale = x.Scale.ToUnityVector(),
			}).OrderBy(x => x.Frame).ToArray();
		}

		/// <summary>
		/// Stores the route and video sync even when the route is null; with a null route, Update
		/// returns at once and no trajectory parent is made.
		/// </summary>
		public virtual void SetArRoute(ARRoute arRoute, IVideoSync videoSync)
		{
			this.Route = arRoute;
			this.videoSync = videoSync;

			if (arRoute == null)
			{
				return;
			}

			// Create trajectory
			trajectoryObject = new GameObject("TrajectoryMesh");
			trajectoryObject.transform.parent = this.transform;
			trajectoryObject.layer = ARObject.depthCameraLayer;
		}

		/// <summary>
		/// Renders the panorama background relative to the absolute camera position of the video recording
		/// and in the picture rotation denoted by "quaternion"
		/// </summary>
		private void RenderPanorama()
		{
			// The camera position and the rotation both use the panorama frame.
			PanoramaCamera.transform.position = GetCameraPosition(SelectedPanorama.Frame) + Route.GetCameraRotation(SelectedPanorama.Frame) * GetPanoramaPosition();
			var quaternion = GetPanoramaRotation();

			// convert to matrix and create skybox matrix
			Matrix4x4 matrix = Matrix4x4.Rotate(Route.GetCameraRotation(SelectedPanorama.Frame) * quaternion) * Matrix4x4.Rotate(Quaternion.Euler(0, -90f, 0));

			// The route rotation at the panorama frame, combined with the panorama's own rotation
			// and a further -90 degree yaw, is written to the skybox's _Matrix property.
			RenderSettings.skybox.SetMatrix("_Matrix", matrix);
		}

		/// <summary>
		/// Runs after UpdateStaticObjects, so instances created this frame are updated in the same
		/// frame.
		/// </summary>
		protected virtual void UpdateObjects(float videoFrame, float visibilityRear, float visibilityFront)
		{
			// Update elements
			foreach (ARObject arObj in arObjects)
			{
				// Update cameraOffset, this has to be done before UpdateVisibility etc
				arObj.CameraPositionOffset = cameraPositionOffset;

				if (arObj is ARLaneObject laneObj)
				{
					laneObj.FrameIndexDistanceCorrection = FrameIndexDistanceCorrection;
				}

				// disable all current objects when the panorama is visible
				if (SelectedPanorama != null)
				{
					// disable all objects except ones, that are meant to be in the panorama
					var maskObject = arObj.IsMaskObject;
					// While a panorama is shown, mask objects, boxes and spheres are turned off
					// and skipped; every other object is updated as usual.
					if (maskObject || arObj.ObjectType == ARObjectType.Box || arObj.ObjectType == ARObjectType.Sphere)
					{
						arObj.gameObject.SetActive(false);
						continue;
					}
				}

				// Time-keyed offsets are applied before the visibility update, so visibility uses
				// this frame's distance and transform.
				if (this.TryGetTimeTransform(arObj.TimeTransforms, out var key))
				{
					arObj.UpdateByTimeDefinitions(key);
				}
				arObj.UpdateVisibility(videoFrame, visibilityRear, visibilityFront, IsMultilap);

				// Activate all elements that are inside the visible range
				bool hasToBeActive = IsArObjectActive(arObj);

				arObj.gameObject.SetActive(hasToBeActive);
			}
		}

		/// <summary>
		/// Needs at least two keys sorted by frame, and samples at currentFrame from the last
		/// Update, not at a passed-in frame. For keys at frames 100, 200 and 300 with currentFrame
		/// 150, the index is 1, t is 0.5 and the values are halfway between keys 100 and 200. At
		/// frame 50 the first key is used, and at frame 400 the last; clamp decides whether
		/// key.Frame is the key's frame or currentFrame.
		/// </summary>
		public bool TryGetTimeTransform(ARObjectTimeTransform[] timeTransforms,
			out ARObjectTimeTransform key, bool clamp = true)
		{
			if (timeTransforms is null || timeTransforms.Length < 2)
			{
				key = null;
				return false;
			}

			key = new();

			// This is the first key at or after the current frame; -1 means the current frame is
			// past every key.
			var leftIndex = Array.FindIndex(timeTransforms, k => k.Frame >= this.currentFrame);
			// first 
			if (leftIndex == 0)
			{
				key.Frame = clamp ? timeTransforms[0].Frame : this.currentFrame;
				key.Distance = timeTransforms[0].Distance;
				key.PositionOffset = timeTransforms[0].PositionOffset;
				key.RotationOffset = timeTransforms[0].RotationOffset;
				key.Scale = timeTransforms[0].Scale;
			}
			// last
			else if (leftIndex == -1)
			{
				key.Frame = clamp ? timeTransforms[timeTransforms.Length - 1].Frame : this.currentFrame;
				key.Distance = timeTransforms[timeTransforms.Length - 1].Distance;
				key.PositionOffset = timeTransforms[timeTransforms.Length - 1].PositionOffset;
				key.RotationOffset = timeTransforms[timeTransforms.Length - 1].RotationOffset;
				key.Scale = timeTransforms[timeTransforms.Length - 1].Scale;
			}
			else
			{
				var left = timeTransforms[leftIndex - 1];
				var right = timeTransforms[leftIndex];
				var t = Mathf.InverseLerp(left.Frame, right.Frame, this.currentFrame);
				key.Frame = this.currentFrame;
				key.Distance = Mathf.Lerp(left.Distance, right.Distance, t);
				key.PositionOffset = Vector3.Lerp(left.PositionOffset, right.PositionOffset, t);
				key.RotationOffset = Vector3.Lerp(left.RotationOffset, right.RotationOffset, t);
				key.Scale = Vector3.Lerp(left.Scale, right.Scale, t);
			}

			return true;
		}

		/// <summary>
		/// Sound objects stay active even at zero visibility, so their audio source can still play.
		/// </summary>
		protected virtual bool IsArObjectActive(ARObject arObject)
		{
			return arObject.VisibilityLevel > 0.0f || arObject.IsSound;
		}
		/// <summary>
		/// The mesh is made for one slam segment, parented under trajectoryObject and put on the
		/// depth layer so the AR camera draws it. It casts no shadow and uses the trajectory
		/// material.
		/// </summary>
		protected virtual GameObject CreateTrajectory(int segment, float lOffset, float rOffset, float margin = float.NaN)
		{
			var result = ARMeshFactory.CreateTrajectory(Route, segment, lOffset, rOffset, margin);
			result.transform.parent = trajectoryObject.transform;
			result.layer = ARObject.depthCameraLayer;
			// disable shadowing
			result.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			result.GetComponent<MeshRenderer>().material = GetTrajectoryMaterial();

			return result;
		}

		protected virtual Material GetTrajectoryMaterial()
		{
			return this.MatShadow;
		}

		/// <summary>
		/// The order matters: the frame and camera offset first, then the visible window, then the
		/// trajectory, static objects and objects, which all read those values.
		/// </summary>
		protected virtual void Update()
		{
			// only if we are ready
			if (Route == null)
			{
				return;
			}

			// The route offset makes frames route-relative; currentFrame stores this value even
			// when a panorama replaces videoFrame below.
			float videoFrame = videoPlayer.CurrentFrame - Route.VideoFrameOffset;

			this.previousFrame = this.currentFrame;
			this.currentFrame = videoFrame;

			Vector3 cameraPosition;

			// With a panorama, the world is centred on the panorama frame and UnityCamera is not
			// moved; RenderPanorama places the panorama camera instead.
			if (SelectedPanorama != null)
			{
				// stay on the video frame when switching from regular video to panorama
				videoFrame = SelectedPanorama.Frame;
				// set the position of the focused object (which is the panorama background) as position offset
				cameraPositionOffset = Route.GetCameraPosition(videoFrame) - CameraOriginOffset;
				RenderPanorama();
			}
			else
			{
				cameraPositionOffset = Route.GetCameraPosition(videoFrame) - CameraOriginOffset;
				// Update camera position & rotation
				UnityCamera.transform.position = CameraOriginOffset;
				UnityCamera.transform.rotation = Route.GetCameraRotation(videoFrame);
				Route.SetCameraProjection(videoFrame, UnityCamera);
			}

			// Update distance
			CameraDistance = videoSync.GetDistanceForVideoFrame(videoFrame + FrameIndexDistanceCorrection);

			// Update Visibility
			var visibilityOrg = Route.GetVisibility(videoFrame);
			// The front window comes from the route or the panorama, and the rear window is 200
			// frames unless a panorama sets it. A value of zero on either side means 600 frames.
			var visibilityFront = SelectedPanorama != null ? SelectedPanorama.VisibilityFramesFront : visibilityOrg;
			var visibilityRear = SelectedPanorama != null ? SelectedPanorama.VisibilityFramesRear : 200f;

			if (visibilityFront == 0.0f)
				visibilityFront = 600.0f;

			if (visibilityRear == 0.0f)
				visibilityRear = 600.0f;

			// The far bound uses the unwrapped distance, so on multilap routes it can pass the end
			// of the video into the next lap.
			this.MinVisibleDistance = videoSync.GetDistanceForVideoFrame(videoFrame - visibilityRear);
			this.MaxVisibleDistance = GetDistanceForVideoFrameUnwrapped(videoFrame + visibilityFront);

			UpdateTrajectory(videoFrame, visibilityFront);

			UpdateStaticObjects(videoFrame, visibilityRear, visibilityFront);
			UpdateObjects(videoFrame, visibilityRear, visibilityFront);
		}

		protected virtual void OnLowMemoryWarning()
		{
			unloadUnusedStaticObjects = true;
		}

		/// <summary>
		/// For multilap frames past the last video frame, the distance wraps to the start and adds
		/// one lap length. For example, with a last frame of 9000, frame 9100 and a lap of 5000,
		/// the result is distance(100) + 5000.
		/// </summary>
		private float GetDistanceForVideoFrameUnwrapped(float frame)
		{
			if (IsMultilap)
			{
				if (frame > videoSync.LastVideoFrame)
				{
					return videoSync.GetDistanceForVideoFrame(frame - videoSync.LastVideoFrame) + (float)lapLength;
				}
			}

			return videoSync.GetDistanceForVideoFrame(frame);
		}

		/// <summary>
		/// This is async void, so callers do not wait for it; Unity's unused assets are released
		/// only after the models are unloaded.
		/// </summary>
		private async void UnloadStaticObjectsAsync(List<string> filePathes)
		{
			await ARCustomModelLoader.UnloadAsync(filePathes);
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Only acts on chunk segments without a path. A CustomUrl that is not a URL is taken as
		/// the path directly. Otherwise one download is started and then polled on each call until
		/// it completes. A null task leaves DownloadingTask empty, so the next call tries again.
		/// </summary>
		private void UpdateChunkSegmentDownload(StaticObject so)
		{
			if (!(so.IsChunkSegment && (so.FilePath is null)))
			{
				return;
			}

			if (so.DownloadingTask is null)
			{
				if (!IsUrl(so.Data.CustomUrl))
				{
					so.FilePath = so.Data.CustomUrl;
					return;
				}

				if (chunksDownloadCts is null)
				{
					chunksDownloadCts = new CancellationTokenSource();
				}

				so.DownloadingTask = GetChunkSegmentFileAsync(so.Data.CustomUrl, chunksDownloadCts.Token);

				if (so.DownloadingTask != null)
				{
					so.IsDownloading = true;
				}
			}

			if (so.DownloadingTask != null)
			{
				if (so.DownloadingTask.IsCompleted == true)
				{
					try
					{
						// Result rethrows if the task faulted or was cancelled; that case leaves
						// FilePath null.
						so.FilePath = so.DownloadingTask.Result;
					}
					catch
					{
						so.FilePath = null;
					}

					so.IsDownloading = false;
				}
			}
		}

		/// <summary>
		/// Only absolute http, https and ftp addresses count as URLs.
		/// </summary>
		private static bool IsUrl(string path)
		{
			return Uri.TryCreate(path, UriKind.Absolute, out Uri uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp);
		}

		private void UpdateStaticObjects(float videoFrame, float visibilityRear, float visibilityFront)
		{
			this.staticObjectsToUnload.Clear();
			// On low memory, every known model path becomes a candidate, and the loop below
			// removes the ones still visible or instantiated.
			if (unloadUnusedStaticObjects)
			{
				foreach (var staticObject in this.staticObjects)
				{
					if (!string.IsNullOrEmpty(staticObject.FilePath))
					{
						this.staticObjectsToUnload.Add(staticObject.FilePath);
					}
				}
			}

			// Objects past the per-frame cap are marked HasDeferredCreation. That keeps them in
			// IsLoading, so they are revisited next frame even though their visibility did not
			// change.
			var maxStaticObjectsPerFrame = isStaticObjectsPrepared ? int.MaxValue : 2;
			int nCreated = 0;
			foreach (var so in this.staticObjects)
			{
				var prevVisible = so.IsVisible;

				so.IsVisible = IsStaticObjectVisible(so, videoFrame, visibilityRear, visibilityFront);
				if (unloadUnusedStaticObjects)
				{
					if (so.IsVisible || (so.ArObject != null))
					{
						this.staticObjectsToUnload.Remove(so.FilePath);
					}
				}

				CheckPlaySound(so);
				// Entries are only reworked when visibility changes or while still loading; stable
				// ones cost just the visibility test.
				if (so.IsVisible != prevVisible || so.IsLoading)
				{
					if (so.IsVisible)
					{
						if (so.ArObject == null)
						{
							so.HasDeferredCreation = nCreated >= maxStaticObjectsPerFrame;

							if (so.FilePath != null || so.IsChunkSegment)
							{
								UpdateChunkSegmentDownload(so);

								if (!so.IsDownloading)
								{
									// Version 2 chunk segments are loaded with the binary chunk
									// option.
									var isSync = so.IsChunkSegment && Route.Version == 2;
									var ambModel = ARCustomModelLoader.GetOrLoadModel(so.FilePath, out var loadError, binaryChunk: isSync);

									if (so.IsChunkSegment && ambModel != null && ambModel.TryGetComponent<MeshRenderer>(out var amodelRend))
									{
										amodelRend.material = MatShadow;
									}

									if (so.IsSound && ambModel != null)
									{
										// hide the renderer on sound objects, since we dont want the model visible, only the sound
										var renderer = ambModel.GetComponentInChildren<MeshRenderer>(true);
										if (renderer != null)
										{
											renderer.enabled = false;
										}
									}

									// A missing model without an error means it is still loading,
									// which keeps the entry in IsLoading so loading is retried
									// next frame; an error stops the retries and logs a warning.
									so.IsModelLoading = ambModel == null && !loadError;
									if (ambModel != null && !so.HasDeferredCreation)
									{
										so.ArObject = CreateARObject(so.Data, so.FilePath);
										nCreated++;
									}

									if (loadError)
									{
										log.Warn("Failed load custom model {Url}", so.Data.CustomUrl);
									}
								}
							}
							else if (!so.HasDeferredCreation)
							{
								so.ArObject = CreateARObject(so.Data, null);
								nCreated++;
							}
						}
					}
					else
					{
						// Leaving the window destroys the instance and removes it from arObjects;
						// chunk segment models are also queued for unloading.
						if (so.ArObject != null)
						{
							this.arObjects.Remove(so.ArObject);
							UnityEngine.Object.Destroy(so.ArObject.gameObject);
							so.ArObject = null;

							if (so.IsChunkSegment)
							{
								this.staticObjectsToUnload.Add(so.FilePath);
							}
						}
					}
				}
			}

			if (this.staticObjectsToUnload.Count > 0)
			{
				if (unloadUnusedStaticObjects)
				{
					log.Info("Unloading unused static AR objects...");
				}

				UnloadStaticObjectsAsync(this.staticObjectsToUnload.ToList());
			}

			unloadUnusedStaticObjects = false;

			// Once true this is never tested again, so creation stays unthrottled afterwards.
			if(!isStaticObjectsPrepared)
			{
				isStaticObjectsPrepared = IsStaticObjectsPrepared();
			}
		}

		/// <summary>
		/// Plays the sound once when playback moves forward across PlaySoundFrame between two
		/// Updates. It skips frames with deltaTime at or below 0 or above 1 second, and speeds at
		/// or below 0 or above 50 distance units per second. For example, moving from 1000 to
		/// 1000.5 in 0.02 s gives 25, so the sound plays.
		/// </summary>
		private void CheckPlaySound(StaticObject so)
		{
			if (so?.ArObject == null)
			{
				return;
			}

			if (!so.IsSound || !so.Data.IsPlaySoundFrameValid())
			{
				return;
			}

			var dt = Time.deltaTime;
			if (dt <= 0 || dt > 1.0f)
			{
				return;
			}

			if (!(previousFrame < so.Data.PlaySoundFrame && currentFrame >= so.Data.PlaySoundFrame))
			{
				return;
			}

			var source = so.ArObject.AudioSource;
			if (source == null)
			{
				return;
			}

			var currDist = videoSync.GetDistanceForVideoFrame(previousFrame);
			var speed = (videoSync.GetDistanceForVideoFrame(currentFrame) - currDist) / dt;
			if (speed <= 0 || speed > 50)
				return;

			source.Play();
		}

		private bool IsStaticObjectsPrepared()
		{
			// if theres any visible static object that is loading (excluding chunk segments)
			// we are still preparing for now
			return !this.staticObjects.Any(o => o.IsLoading && !o.IsChunkSegment);
		}

		/// <summary>
		/// Sound objects always count as visible. A positive manual visibility replaces both
		/// windows, capped at 2000 frames for chunk segments. Time keys move the frame to the video
		/// frame at the interpolated distance. On multilap routes a second check adds one lap: with
		/// videoFrame 9050 and a window of 8950 to 9650, an object at frame 50 with a last frame of
		/// 9000 gives 9050, which is visible.
		/// </summary>
		private bool IsStaticObjectVisible(StaticObject so, float videoFrame, float visibilityRear, float visibilityFront)
		{
			// if this is a sound object, it should always be loaded,
			// as we will turn off renderer when we want to
			if (so.IsSound)
			{
				return true;
			}

			float manualVisibility = so.IsChunkSegment ? Mathf.Min(so.Data.ManualVisibility, 2000) : so.Data.ManualVisibility;
			if (manualVisibility > 0)
			{
				visibilityFront = manualVisibility;
				visibilityRear = manualVisibility;
			}

			float minVisibleFrame = videoFrame - visibilityRear;
			float maxVisibleFrame = videoFrame + visibilityFront;
			float frame = so.Frame;

			// update static object frame by interpolation
			if (TryGetTimeTransform(so.TimeTransforms, out var key))
			{
				frame = videoSync.GetVideoFrameAtDistance(key.Distance);
			}

			var isVisible = frame >= minVisibleFrame && frame <= maxVisibleFrame;
			if (IsMultilap)
			{
				if (!isVisible)
				{
					var lapFrame = frame + videoSync.LastVideoFrame;
					isVisible = (lapFrame >= minVisibleFrame && lapFrame <= maxVisibleFrame);
				}
			}

			return isVisible;
		}

		/// <summary>
		/// Returns the camera position relative to cameraPositionOffset
		/// </summary>
		/// <param name="frame"></param>
		/// <returns></returns>
		protected Vector3 GetCameraPosition(float frame)
		{
			// At the current frame this gives CameraOriginOffset, matching where UnityCamera sits.
			return Route.GetCameraPosition(frame) - cameraPositionOffset;
		}

		/// <summary>
		/// Used only for route versions 1 and below. It destroys segments outside the visible slam
		/// range, creates the missing ones, and re-places them all relative to the camera offset.
		/// </summary>
		private void UpdateTrajectory(float frame, float defaultVisibility)
		{
			if (Route.Version > 1)
			{
				return;
			}

			// Determine visible segments
			int minSegment;
			int maxSegment;
			Route.GetVisibleSlamSegments((int)frame, out minSegment, out maxSegment, defaultVisibility);

			// Destroy old segments
			var remKeys = new List<int>();
			foreach (var curKey in trajectorySegments.Keys)
			{
				if (curKey < minSegment || curKey > maxSegment)
				{
					remKeys.Add(curKey);
				}
			}
			foreach (var remKey in remKeys)
			{
				GameObject.Destroy(trajectorySegments[remKey].GameObject);
				trajectorySegments.Remove(remKey);
			}

			// Create new segments
			for (int i = minSegment; i <= maxSegment; ++i)
			{
				if (!trajectorySegments.ContainsKey(i))
				{
					var go = CreateTrajectory(i, 0, 0);
					var segment = new Segment(go, go.transform.position);
					trajectorySegments.Add(i, segment);
				}
			}

			// Update camPos
			foreach (var curSeg in trajectorySegments.Keys)
			{
				var curPos = trajectorySegments[curSeg].Position;

				// Each segment is placed from its stored creation position, not its current
				// transform, so the camera offset is never applied twice.
				trajectorySegments[curSeg].GameObject.transform.position = curPos - cameraPositionOffset;
			}
		}
	}
}
