/*
 * Renders an avatar model offscreen into a RenderTexture through its own camera and light, and
 * shows that texture either on a child UIRawImage or on a UI Toolkit Image. Initialize builds the
 * container, camera, light and raw image. Setup moves the loaded model into the container and
 * creates the texture, and Resize or AutoResize rebuild the texture whenever the displayed size
 * changes. OnEnable and OnDisable swap the global skybox and keep animator parameters across
 * deactivation. Each LateUpdate changes the rotation value, either by pointer drag or by an idle
 * spin. After StopAtPoseAndZoom stores the camera state, LateUpdate instead eases the camera
 * toward one avatar part until ResetCamera restores it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Utils;
using Sydenor.LottieLib;
using Sydenor.UI.Utils;
using PeldaRia.AR;
using PeldaRia.Assetbundles;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Models
{
    public class RenderedRiderModelView : RiderModelView
    {
        /// <summary>
        /// Framing target for one avatar part: the camera looks at Bone.position plus
        /// PositionOffset (a world-space offset, not rotated with the bone) from ForwardVector's
        /// opposite side, far enough that Size (world width, height) fits the view.
        /// </summary>
        private class PartViewData
        {
            public Transform Bone;
            public Vector3   PositionOffset;
            public Vector2   Size;
            public Vector3   ForwardVector;

            /// <summary>
            /// Direction in the root character bone's local space; UpdateLookAngle turns it into
            /// ForwardVector each time the rig moves.
            /// </summary>
            public Vector3 LookVector;

            /// <summary>
            /// RotationSign picks the side of the extra sideways camera offset, and RotationLerp is
            /// that offset's strength, counted down to zero in FitVirtualSpaceInView.
            /// </summary>
            public float RotationSign;
            public float RotationLerp;
        }

        private static readonly NLog.ILogger Log               = SydenorLogger.GetLogger();
        /// <summary>
        /// Rotation value added per second while idle; RotationSpeedFast scales the catch-up step
        /// used while focused on a part.
        /// </summary>
        private const           float        RotationSpeed     = 20.0f;
        private const           float        RotationSpeedFast = 20.0f / 36.0f;


        private const string PathToReflectionMap = "Garage/GarageSkybox";
        private const int    MaxTextureSize      = 2048;
        private const float  FocusSpeed          = 1.65f;

        /// <summary>
        /// Backing field for SharedInstance; both DestroySharedInstance methods null it, so the
        /// next access builds a fresh view.
        /// </summary>
        private static RenderedRiderModelView instance;

        private Transform                            renderRiderToTextureContainer;
        private CharacterMainSkeleton                skeleton;
        private Camera                               renderCamera;
        private Light                                lightMain;
        private UnityEngine.UIElements.Image         renderedUIImage;
        private RenderTexture                        renderTexture;
        private UIRawImage                           rawImage;
        private float                                rotation;
        private Vector2                              lastPointerPosition;
        private bool                                 overrideRotation;
        private AnimatorRefresher.AnimatorParamData  cachedAnimationData;

        private Vector3    originalCameraPosition;
        private Quaternion originalCameraRotation;
        /// <summary>
        /// Set only by StoreCameraState and cleared by ResetCamera; while true, LateUpdate runs the
        /// focus easing and skips drag and idle spin.
        /// </summary>
        private bool       hasStoredCameraState;

        private PartViewData    desiredView;
        /// <summary>
        /// Ramps from 0 to 1 over about one second of frame time after each StopAtPoseAndZoom,
        /// scaling every camera lerp so the move starts gently.
        /// </summary>
        private float           slowStart;
        private Vector2         currentSize;
        private Material        cachedUnitySkybox;

        public Action OnRenderTextureReady;
        
        public bool RenderTextureReady { get { return renderTexture != null; } }

        public IBuildConfig BuildConfig { get; private set; }

        /// <summary>
        /// Lazily creates one shared view on first access and returns the same object afterwards.
        /// </summary>
        public static RenderedRiderModelView SharedInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = UIRect.Create<RenderedRiderModelView>();
                    instance.name = "RenderedRiderModelView_SharedInstance";
                }

                return instance;
            }
        }

        /// <summary>
        /// Both the render camera's culling mask and the light's rendering layer mask are built
        /// from this layer number.
        /// </summary>
        protected override int Layer { get { return 9; } }

        protected override void Initialize()
        {
            base.Initialize();

            this.BuildConfig = Caliburn.Micro.IoC.Get<IBuildConfig>();

            // Every GameObject carries a Transform, so GetComponent here always finds one; the
            // container is placed 100 units along negative x.
            renderRiderToTextureContainer = new GameObject("renderRiderToTextureContainer").GetComponent<Transform>();
            renderRiderToTextureContainer.localPosition = Vector3.left * 100f;

            renderCamera = new GameObject("renderCamera").AddComponent<Camera>();
            // The camera draws only objects on Layer, and it clears to fully transparent, so the
            // texture keeps alpha around the avatar.
            renderCamera.cullingMask = 1 << Layer;
            renderCamera.nearClipPlane = 0.05f;
            renderCamera.farClipPlane = 10f;
            renderCamera.depth = 24f;
            renderCamera.backgroundColor = Color.clear;
            renderCamera.clearFlags = CameraClearFlags.SolidColor;
            // The camera stays inactive until CreateRenderTexture gives it a target texture.
            renderCamera.gameObject.SetActive(false);

            Transform t = renderCamera.transform;
            // Parenting with worldPositionStays false makes the following pose values local to the
            // container.
            t.SetParent(renderRiderToTextureContainer, false);
            t.localPosition = new Vector3(1.956f, 1.399f, -0.251f);
            t.localRotation = Quaternion.Euler(new Vector3(13.942f, -74.796f, -1.939f));


            GameObject Light = new GameObject("Light");
            Light.transform.parent = renderRiderToTextureContainer;

            // The directional light sits under an intermediate "Light" object, which is itself a
            // child of the container, so the light is enabled and disabled together with the
            // container.
            lightMain = new GameObject("lightMain").AddComponent<Light>();
            lightMain.type = LightType.Directional;
            lightMain.intensity = 1.2f;
            lightMain.shadowStrength = 0.8f;
            lightMain.color = ColorUtils.FromHex("C6C496");
            lightMain.shadows = LightShadows.Soft;
            lightMain.renderingLayerMask = 1 << Layer;

            lightMain.transform.parent = Light.transform;
            lightMain.transform.rotation = Quaternion.Euler(new Vector3(25.8f, -62.5f, 0f));

            rawImage = UIRect.Create<UIRawImage>(this.transform, "rawImage");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (renderRiderToTextureContainer != null)
            {
                renderRiderToTextureContainer.gameObject.SetActive(true);
            }

            // Restores animator parameters saved by OnDisable, then asks the avatar setup to reset
            // its animator so the written values take effect.
            if (cachedAnimationData != null)
            {
                Animator anim = renderRiderToTextureContainer.GetComponentInChildren<Animator>();
                cachedAnimationData.Write(anim);
                renderRiderToTextureContainer.GetComponentInChildren<ARAvatarSetup>().ResetAnimator();
            }
            
            // The current skybox is cached before it is replaced, so that OnDisable can put it
            // back; DynamicGI.UpdateEnvironment then refreshes ambient lighting from the new
            // skybox.
            cachedUnitySkybox = RenderSettings.skybox;
            RenderSettings.skybox = Resources.Load(PathToReflectionMap) as Material;
            RenderSettings.ambientIntensity = 1.1f;
            DynamicGI.UpdateEnvironment();
            ReflectionProbeUpdater.Instance.Bake();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (renderRiderToTextureContainer != null)
            {
                // keepAnimatorStateOnDisable keeps the animator state across deactivation, and the
                // parameters are copied so OnEnable can write them back.
                Animator anim = renderRiderToTextureContainer.GetComponentInChildren<Animator>();
                if (anim)
                {
                    anim.keepAnimatorStateOnDisable = true;
                    cachedAnimationData = new AnimatorRefresher.AnimatorParamData();
                    cachedAnimationData.Read(anim);
                }

                renderRiderToTextureContainer.gameObject.SetActive(false);
            }
            
            // Undoes the OnEnable overrides, with ambient intensity going back to 1 and the
            // environment lighting refreshed again.
            RenderSettings.skybox           = cachedUnitySkybox;
            RenderSettings.ambientIntensity = 1;
            DynamicGI.UpdateEnvironment();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the texture before destroying the container that holds the camera and the
            // model.
            this.DestroyRenderTexture();

            if (renderRiderToTextureContainer != null)
            {
                Destroy(renderRiderToTextureContainer.gameObject);
            }
        }

        public static void DestroySharedInstance()
        {
            if (instance != null)
            {
                // Destroy is deferred to the end of the frame, while the Immediate variant removes
                // the object at once; both clear the shared reference.
                Destroy(instance.gameObject);
                instance = null;
            }
        }

        public static void DestroySharedInstanceImmediate()
        {
            if (instance != null)
            {
                DestroyImmediate(instance.gameObject);
                instance = null;
            }
        }

        public override async Task Setup(UserAvatarSetup setup, CancellationToken ct = default)
        {
            await base.Setup(setup, ct);

            // The view may have been cancelled or destroyed while the base setup was awaited, so
            // nothing is touched in that case.
            if (ct.IsCancellationRequested || IsDestroyed())
            {
                return;
            }

            if (model)
            {
                // Parenting under the container puts the model in front of the render camera's
                // fixed local pose; rotation, scale and position are then reset relative to the
                // container.
                model.transform.parent = renderRiderToTextureContainer;
                
                model.transform.localRotation = GetModelRotation();
                model.transform.localScale = Vector3.one;
                model.transform.localPosition = Vector3.zero;

                model.GetComponentInChildren<ARAvatarSetup>().GarageAvatar = true;
                model.GetComponent<Animator>().speed = 1.0f;
            }

            // An existing texture is kept, and the first setup creates one from the view's Width
            // and Height.
            if (renderTexture == null)
            {
                this.CreateRenderTexture(this.Width, this.Height);
            }
        }

        public void AutoResize()
        {
            // Before UI Toolkit has resolved the layout, the width reads NaN, so a 512 by 512
            // fallback is used; Resize ignores it when that size is already current.
            if (renderedUIImage == null || float.IsNaN(renderedUIImage.resolvedStyle.width))
            {
                Resize(512f, 512f);
            }
            else if (renderedUIImage.resolvedStyle.width != currentSize.x || renderedUIImage.resolvedStyle.height != currentSize.y)
            {
                currentSize = new Vector2(renderedUIImage.resolvedStyle.width, renderedUIImage.resolvedStyle.height);
                Size = new Vector2(currentSize.x, currentSize.y);
                // The texture is recreated only when the resolved size differs from currentSize,
                // so calling this every frame costs nothing when the size is stable.
                CreateRenderTexture(currentSize.x, currentSize.y);
                
                NeedsLayoutChildren = true;
            }
        }

        public void Resize(float width, float height)
        {
            // Exact float comparison against currentSize skips rebuilding the texture for a
            // repeated size.
            if (width == currentSize.x && height == currentSize.y)
            {
                return;
            }

            currentSize = new Vector2(width, height);
            Size = new Vector2(width, height);
            CreateRenderTexture(width, height);
                
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The raw image fills the view, keeps the texture's aspect and is centred.
            rawImage.Size = Size;
            rawImage.SetNativeAspect();
            rawImage.Center = Size * .5f;
        }

        /// <summary>
        /// Builds a new texture for the given display size. On desktop the size is doubled first;
        /// then, if the larger side exceeds 2048, the smaller side is scaled in proportion.
        /// Example: 1200x800 on desktop becomes 2400x1600, the height becomes 1600/2400*2048 ≈
        /// 1365.3, and the clamp below brings the width to 2048, giving 2048x1365. The old texture
        /// is always released first.
        /// </summary>
        private void CreateRenderTexture(float textureWidth, float textureHeight)
        {
            this.DestroyRenderTexture();

            if (Platform.IsDesktop)
            {
                textureWidth *= 2;
                textureHeight *= 2;
            }

            if (textureWidth > textureHeight)
            {
                if (textureWidth > MaxTextureSize)
                {
                    textureHeight = textureHeight/ textureWidth * MaxTextureSize;
                }
            }
            else
            {
                if (textureHeight > MaxTextureSize)
                {
                    textureWidth = textureWidth/ textureHeight * MaxTextureSize;
                }
            }

            // Ensure no negative size.
            int width  = Mathf.RoundToInt(Mathf.Clamp(textureWidth, 1, MaxTextureSize));
            int height = Mathf.RoundToInt(Mathf.Clamp(textureHeight, 1, MaxTextureSize));

            Log.Info($"Creating RenderTexture in RenderedRiderModelView with size: {width}x{height}...");
            // The 24-bit depth buffer, ARGB32 format and no mipmaps apply on every platform, while
            // MSAA is 4x on desktop and 2x elsewhere.
            renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32, 0)
            {
                antiAliasing = Platform.IsDesktop ? 4 : 2,
                useMipMap = false,
                autoGenerateMips = false
            };

            // Points the camera at the new texture, activates it and updates the raw image, then
            // notifies listeners.
            renderCamera.targetTexture = renderTexture;
            renderCamera.gameObject.SetActive(true);

            rawImage.Texture = renderTexture;
            
            OnRenderTextureReady?.Invoke();
        }

        /// <summary>
        /// The camera is detached and deactivated before the texture is released, so it never
        /// renders into a released target.
        /// </summary>
        private void DestroyRenderTexture()
        {
            if (renderCamera != null)
            {
                renderCamera.targetTexture = null;
                renderCamera.gameObject.SetActive(false);
            }

            if (renderTexture != null)
            {
                renderTexture.Release();
                renderTexture = null;
            }
        }

        /// <summary>
        /// On the first call an Image filling 100% of the element is created, the element's
        /// existing children are cleared, and the raw image is hidden. Later calls only point that
        /// Image at the current texture, which is needed after a resize replaces it, and they
        /// ignore the element passed in.
        /// </summary>
        public void SetRenderTargetToVisualElement(UnityEngine.UIElements.VisualElement element)
        {
            if (renderTexture == null || element == null)
            {
                return;
            }

            if (renderedUIImage != null)
            {
                renderedUIImage.image = renderTexture;
            }
            else
            {
                renderedUIImage = new UnityEngine.UIElements.Image
                {
                    image = renderTexture,
                    scaleMode = ScaleMode.ScaleToFit,
                    name = "RenderedImage"
                };

                renderedUIImage.style.width = new UnityEngine.UIElements.StyleLength(UnityEngine.UIElements.Length.Percent(100));
                renderedUIImage.style.height = new UnityEngine.UIElements.StyleLength(UnityEngine.UIElements.Length.Percent(100));
                
                if (rawImage != null)
                {
                    rawImage.enabled = false;
                }

                element.Clear();
                element.Add(renderedUIImage);
            }
        }

        /// <summary>
        /// Starts focusing on the part named by partName. The skeleton is looked up once and
        /// cached, the framing data is chosen, and the ease-in is restarted. The camera pose is
        /// saved only on the first focus, and the camera is moved by one step at once.
        /// </summary>
        public void StopAtPoseAndZoom(string partName)
        {
            if (model == null || renderCamera == null)
            {
                return;
            }

            if (skeleton == null)
            {
                skeleton = renderRiderToTextureContainer.GetComponentInChildren<CharacterMainSkeleton>();
            }

            desiredView = GetPartBone(partName);

            slowStart = 0f;

            rotation = CleanupAngle(rotation);
            // With the rotation value folded into range, the offset angle decides the side and
            // strength of the extra sideways camera offset. Example: rotation 100 gives angle 140,
            // and 140/150 ≈ 0.93 is below 1, so no offset is used. Rotation 130 gives 170, so
            // RotationLerp = 1.13, with sign +1.
            float angle = CleanupAngle(rotation + 40f);

            desiredView.RotationSign = angle > 0 ? 1 : -1;

            var absAngle      = Mathf.Abs(angle);
            var rotationValue = absAngle / 150f;
            
            if (rotationValue>= 1f)
            {
                desiredView.RotationLerp = rotationValue;
            }
            else
            {
                desiredView.RotationLerp = 0f;
            }
            
            StoreCameraState();
            FitVirtualSpaceInView(desiredView, renderCamera);
        }

        /// <summary>
        /// Freezes the model in the stand-beside-left pose. The clip is found by a case-insensitive
        /// substring match on clip names, but it is played by the exact state name
        /// "Stand_Beside_Left". The start time is 1/clip.length in normalized time, which is one
        /// second into the clip. Updating with zero delta applies the pose before speed 0 stops
        /// further playback.
        /// </summary>
        public void StopAtPose()
        {
            Animator animator = model.GetComponent<Animator>();
            AnimationClip clip = animator.runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name.Contains("stand_beside_left", StringComparison.OrdinalIgnoreCase));

            if (clip == null)
            {
                return;
            }

            animator.Play("Stand_Beside_Left", 0, 1f / clip.length);

            animator.Update(0f);
            animator.speed = 0f;
        }

        /// <summary>
        /// C# % keeps the dividend's sign, so only values above 180 are shifted: 400 gives 40, 270
        /// gives -90, but -270 stays -270.
        /// </summary>
        private float CleanupAngle(float angle)
        {
            angle %= 360;
            if (angle > 180)
            {
                angle -= 360;
            }

            return angle;
        }

        /// <summary>
        /// Returns the first entry, in array order, that occurs in input, using case-sensitive
        /// string.Contains.
        /// </summary>
        public string FindMatchingSubstring(string[] substrings, string input)
        {
            foreach (string substring in substrings)
            {
                if (input.Contains(substring))
                {
                    return substring; // Return the matching substring immediately
                }
            }

            return null; // Return null if no match is found
        }

        /// <summary>
        /// Chooses the framing for a part by matching partName against the category strings. When
        /// nothing matches, the root character bone is used, with ForwardVector set to its world
        /// up. Otherwise the matched part type picks the bone, size, offset and local look
        /// direction.
        /// </summary>
        private PartViewData GetPartBone(string partName)
        {
            string               matchingString = this.FindMatchingSubstring(AvatarConstants.AllCategoriesStrings, partName);
            PartViewData data           = new PartViewData();

            if (matchingString == null)
            {
                data.ForwardVector = skeleton.RootBoneCharacter.up;
                data.Bone = skeleton.RootBoneCharacter; 
                data.Size = new Vector2(1.5f, 1.5f);
                data.PositionOffset = new Vector3(0f, 1f, 0f);
                data.LookVector = Vector3.up;

                return data;
            }

            switch (AvatarConstants.StringToPartType(matchingString))
            {
                case PartType.Body:
                    data.Bone = skeleton.RootBoneCharacter;
                    data.Size = new Vector2(1.5f, 1.5f);
                    data.PositionOffset = new Vector3(0f, 1f, 0f);
                    data.LookVector = new Vector3(-1f, 1, 0).normalized;
                    break;

                case PartType.Frameset:
                    data.Bone = skeleton.RootBoneBike;
                    data.Size = new Vector2(0.75f, 0.6f);
                    data.PositionOffset = new Vector3(0f, 0.7f, 0.15f);
                    data.LookVector = new Vector3(-1f, 0.5f, -0.4f).normalized;
                    break;

                case PartType.Rear_Wheel:
                    data.Bone = skeleton.BonesBike[skeleton.frontWheelIndex];
                    data.Size = new Vector2(0.63f, 0.63f);
                    data.PositionOffset = new Vector3(0f, 0f, -0.07f);
                    data.LookVector = new Vector3(-0.7f, 0.7f, -0.4f).normalized;
                    break;

                case PartType.Bottom_Kit:
                    data.Bone = skeleton.BonesCharacter[skeleton.pelvisIndex];
                    data.Size = new Vector2(1, 1);
                    data.PositionOffset = new Vector3(0f, 0.5f, 0f);
                    data.LookVector = new Vector3(-1f, 0.45f, 0f).normalized;
                    break;

                case PartType.Top_Kit:
                    data.Bone = skeleton.BonesCharacter[skeleton.pelvisIndex];
                    data.Size = new Vector2(0.7f, 0.7f);
                    data.PositionOffset = new Vector3(0f, 0.0f, 0f);
                    data.LookVector = new Vector3(-1.2f, 0.45f, 0f).normalized;
                    break;

                case PartType.Eyewear:
                    data.Bone = skeleton.BonesCharacter[skeleton.headIndex];
                    data.Size = new Vector2(0.45f, 0.45f);
                    data.PositionOffset = new Vector3(0f, 0f, 0f);
                    data.LookVector = new Vector3(-1, 1, -1).normalized;
                    break;

                case PartType.Glasses:
                    data.Bone = skeleton.BonesCharacter[skeleton.headIndex];
                    data.Size = new Vector2(0.42f, 0.42f);
                    data.PositionOffset = new Vector3(0f, 0f, 0f);
                    data.LookVector = new Vector3(-1, 1, -0.4f).normalized;
                    break;

                case PartType.Hat:
                    data.Bone = skeleton.BonesCharacter[skeleton.headIndex];
                    data.Size = new Vector2(0.355f, 0.355f);
                    data.PositionOffset = new Vector3(0f, 0f, 0f);
                    data.LookVector = new Vector3(-1f, 0.7f, -0.3f).normalized;
                    break;

                case PartType.Mohawk:
                    data.Bone = skeleton.BonesCharacter[skeleton.footIndex];
                    data.Size = new Vector2(0.45f, 0.45f);
                    data.PositionOffset = new Vector3(0.1f, 0.2f, 0f);
                    data.LookVector = new Vector3(0.05f, 1, 0).normalized;
                    break;

                case PartType.Shoes:
                    data.Bone = skeleton.BonesCharacter[skeleton.footIndex];
                    data.Size = new Vector2(0.4f, 0.4f);
                    data.PositionOffset = new Vector3(0f, 0.15f, 0f);
                    data.LookVector = new Vector3(-0.3f, 1, 0).normalized;
                    break;
                    
                case PartType.Gloves:
                    data.Bone = skeleton.BonesCharacter[skeleton.handIndex];
                    data.Size = new Vector2(0.3f, 0.3f);
                    data.PositionOffset = new Vector3(0f, 0f, 0f);
                    data.LookVector = new Vector3(-0.2f, 1, -0.6f).normalized;
                    break;

                case PartType.Accessory:
                    data.Bone = skeleton.BonesCharacter[skeleton.handIndex];
                    data.Size = new Vector2(0.4f, 0.4f);
                    data.PositionOffset = new Vector3(0f, 0f, 0f);
                    data.LookVector = new Vector3(-0.6f, 1, -0.3f).normalized;
                    break;
                default:
                    data.Bone = skeleton.RootBoneCharacter;
                    data.Size = new Vector2(1.5f, 1.5f);
                    data.PositionOffset = new Vector3(0f, 1f, 0f);
                    data.LookVector = new Vector3(0f, 1, 0).normalized;
                    break;
            }

            // ForwardVector is the look direction turned into world space by the root character
            // bone's current orientation.
            data.ForwardVector = skeleton.RootBoneCharacter.TransformDirection(data.LookVector);

            return data;
        }

        /// <summary>
        /// Recomputes the world direction each frame, so the camera follows the root bone's current
        /// orientation.
        /// </summary>
        private void UpdateLookAngle()
        {
            desiredView.ForwardVector = skeleton.RootBoneCharacter.TransformDirection(desiredView.LookVector);
        }

        /// <summary>
        /// Moves the camera one lerp step toward the framing in data. The distance fits Size in
        /// both the vertical and the horizontal field of view, times padding. Example: at 60°
        /// vertical FOV and aspect 1, Size 0.45 gives 0.225/tan(30°) ≈ 0.39, and with padding 1.6
        /// that becomes ≈ 0.62. It returns early when nothing is focused, which LateUpdate relies
        /// on.
        /// </summary>
        private void FitVirtualSpaceInView(PartViewData data, Camera cam, float padding = 1.6f)
        {
            if (data == null || cam == null)
            {
                return;
            }

            float fovRad = cam.fieldOfView * Mathf.Deg2Rad;
            float horizontalFovRad = 2f * Mathf.Atan(Mathf.Tan(fovRad / 2) * cam.aspect);

            float distVert = data.Size.y * 0.5f / Mathf.Tan(fovRad * 0.5f);
            float distHorz = data.Size.x * 0.5f / Mathf.Tan(horizontalFovRad * 0.5f);

            float cameraDistance = Mathf.Max(distVert, distHorz) * padding;

            Vector3 worldCenter = data.Bone.position + data.PositionOffset;

            if (slowStart < 1)
            {
                slowStart = Mathf.Min(1, slowStart + Time.deltaTime);
            }

            // Rotation and position are eased separately, and the rotation always aims from the
            // camera's current position at the framed centre.
            Quaternion desiredCameraRot = Quaternion.LookRotation(worldCenter - cam.transform.position);

            cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, desiredCameraRot, Time.deltaTime * FocusSpeed * slowStart);

            if (desiredView.RotationLerp <= 0f)
            {
                cam.transform.position = Vector3.Lerp(cam.transform.position, worldCenter - data.ForwardVector * cameraDistance, Time.deltaTime * FocusSpeed * slowStart);
            }
            else
            {
                // A sideways and forward offset of up to one unit, weighted by RotationLerp, is
                // added while RotationLerp counts down with unscaled time, so the offset fades out
                // over roughly RotationLerp seconds once the ease-in reaches 1.
                var additionalOffset = new Vector3(data.RotationSign, 0, 1) * Mathf.Min(1f,desiredView.RotationLerp);
                desiredView.RotationLerp -= Time.unscaledDeltaTime * slowStart;

                cam.transform.position = Vector3.Lerp(cam.transform.position, worldCenter - data.ForwardVector * cameraDistance + additionalOffset, Time.deltaTime * FocusSpeed * slowStart);
            }
        }

        /// <summary>
        /// Only the first call after a reset records the pose, so repeated focuses on different
        /// parts still return to the original camera pose.
        /// </summary>
        private void StoreCameraState()
        {
            if (this.hasStoredCameraState)
            {
                return;
            }

            this.originalCameraPosition = this.renderCamera.transform.position;
            this.originalCameraRotation = this.renderCamera.transform.rotation;

            this.hasStoredCameraState = true;
        }

        /// <summary>
        /// Where a point the given height above the rider's head falls in the rendered image, 0 to 1
        /// across it; null while no rider is set up or the point is behind the camera.
        /// </summary>
        public Vector3? GetHeadViewportPoint(float heightAboveHead)
        {
            if (renderCamera == null || renderRiderToTextureContainer == null)
                return null;
            // Looked up lazily and cached, so this works even if StopAtPoseAndZoom was never
            // called.
            if (skeleton == null)
                skeleton = renderRiderToTextureContainer.GetComponentInChildren<CharacterMainSkeleton>();
            if (skeleton == null)
                return null;

            var head = skeleton.BonesCharacter[skeleton.headIndex];
            var point = renderCamera.WorldToViewportPoint(head.position + Vector3.up * heightAboveHead);
            return point.z > 0 ? point : null;
        }

        /// <summary>
        /// Does nothing unless a pose was stored. Otherwise it clears the focus, which makes
        /// FitVirtualSpaceInView return early, and snaps the camera back at once.
        /// </summary>
        public void ResetCamera()
        {
            if (!this.hasStoredCameraState)
            {
                return;
            }

            this.desiredView = null;

            this.renderCamera.transform.SetPositionAndRotation(this.originalCameraPosition, this.originalCameraRotation);
            this.hasStoredCameraState = false;
        }

        protected void LateUpdate()
        {
            if (UnityEngine.InputSystem.Pointer.current == null)
            {
                return;
            }

            // A press records the start point for dragging and decides, for the whole press,
            // whether dragging rotates the view by testing it against the raw image.
            if (UnityEngine.InputSystem.Pointer.current.press.wasPressedThisFrame)
            {
                lastPointerPosition = UnityEngine.InputSystem.Pointer.current.position.ReadValue();

                this.CheckIfMouseClickIsInRectangle();
            }

            // While focused, the rotation value is driven toward -40, where the offset angle is
            // zero, with a step that grows with |rotation|. Example: rotation 90, offset angle
            // 130, step ≈ 0.016*0.556*110 ≈ 0.98 at 60 fps, so rotation drops toward 0. The
            // Min/Max clamps stop an overshoot past 0, and the next frame continues below 0.
            // Between -40 and 0 the value keeps decreasing.
            if (this.hasStoredCameraState)
            {
                rotation = CleanupAngle(rotation);
                float angle = CleanupAngle(rotation + 40f);

                float offset = Time.deltaTime * RotationSpeedFast * (Mathf.Abs(rotation) + RotationSpeed);

                if (angle < 0f)
                {
                    if (rotation < 0f)
                    {
                        rotation = Mathf.Min(0f, rotation + offset);
                    }
                    else
                    {
                        rotation += offset;
                    }

                    this.UpdateLookAngle();
                }
                
                else if (angle > 0f)
                {
                    if (rotation > 0f)
                    {
                        rotation = Mathf.Max(0f, rotation - offset);
                    }
                    else
                    {
                        rotation -= offset;
                    }

                    this.UpdateLookAngle();
                }
            }

            // Called every frame, with or without a focused part.
            this.FitVirtualSpaceInView(desiredView, renderCamera);

            if (this.hasStoredCameraState)
            {
                return;
            }

            // The rotation value changes by the pointer's horizontal movement in screen pixels per
            // frame while a drag that started on the image is held. Otherwise it grows at
            // RotationSpeed per second.
            if (this.overrideRotation && UnityEngine.InputSystem.Pointer.current.press.isPressed)
            {
                var mousePosition = UnityEngine.InputSystem.Pointer.current.position.ReadValue();
                var offset = mousePosition - lastPointerPosition;

                lastPointerPosition = mousePosition;

                rotation -= offset.x;
            }
            else
            {
                rotation += Time.deltaTime * RotationSpeed;
            }
        }

        private void CheckIfMouseClickIsInRectangle()
        {
            // A null camera makes the test treat the rect as screen-space overlay coordinates.
            this.overrideRotation = RectTransformUtility.RectangleContainsScreenPoint(this.rawImage.RectTransform, this.lastPointerPosition, null);
        }

        protected override Quaternion GetModelRotation()
        {
            return Quaternion.Euler(0, 55f, 0);
        }

        /// <summary>
        /// Copies the last rendered frame into a new readable Texture2D, which the caller then
        /// owns. ReadPixels reads from RenderTexture.active, so this texture is made active for the
        /// copy and the previously active one is put back afterwards.
        /// </summary>
        public Texture2D SaveRenderTextureSnapshot()
        {
            if (this.renderTexture == null)
            {
                Debug.LogWarning("RenderTexture is null, cannot save snapshot.");
                return null;
            }

            RenderTexture currentActiveRT = RenderTexture.active;

            RenderTexture.active = this.renderTexture;

            Texture2D snapshot = new Texture2D(this.renderTexture.width, this.renderTexture.height, TextureFormat.RGBA32, false);

            // Read the pixels from the RenderTexture and copy them to the Texture2D
            snapshot.ReadPixels(new Rect(0, 0, this.renderTexture.width, this.renderTexture.height), 0, 0);
            // Apply uploads the pixels read into the snapshot to its GPU copy.
            snapshot.Apply();

            RenderTexture.active = currentActiveRT;

            return snapshot;
        }
    }
}
