/*
 * Renders a 3D model from Resources into a RenderTexture and shows that texture in this raw image,
 * so an animated model can sit inside the UI. Setup builds a separate scene root holding the model
 * under a rotated holder, plus the lights and a camera, all limited to one layer. OnDestroy
 * releases the texture and destroys that root. Animation calls are forwarded to the
 * AnimatedModelComponent on the model's root object.
 */
using System;
using UnityEngine;

using PeldaRia.UI;
using Object = UnityEngine.Object;

namespace Sydenor.UI.Career
{
    public class RenderedTextureModelAnimatorView : UIRawImageView
    {
        AnimatedModelComponent animatedModel;
        Camera camera;
        Transform container;
        Light[] lights;
        Transform modelContainer;
        Transform modelTransform;
        RenderTexture renderTexture;

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The camera, lights and model all live under container, so destroying it tears down
            // the whole offscreen scene. The texture is released separately because it is not part
            // of that hierarchy.
            if (renderTexture)
            {
                renderTexture.Release();
            }

            if (container)
            {
                Destroy(container.gameObject);
            }
        }

        /// <summary>
        /// Called by subclasses to build the scene. If the model resource cannot be loaded, it
        /// returns before any texture or object is created.
        /// </summary>
        protected void Setup(string name, string modelPath, Vector2Int textureSize, Vector3 position, Vector3 modelRotation, int layer, CameraSetup cameraSetup, LightSetup[] lightSetups)
        {
            // Recursively moves the model and all its descendants onto layer, which the camera and
            // light culling masks below depend on.
            void SetLayer(Transform parentTransform)
            {
                parentTransform.gameObject.layer = layer;
                foreach(Transform child in parentTransform)
                    SetLayer(child);
            }

            var modelResource = Resources.Load<GameObject>(modelPath);
            if (!modelResource)
            {
                return;
            }

            // The 16-bit depth buffer lets the camera sort the model's faces, and antiAliasing 2
            // smooths edges with two samples per pixel.
            renderTexture = new RenderTexture(textureSize.x, textureSize.y, 16, RenderTextureFormat.ARGB32)
            {
                antiAliasing = 2
            };
            renderTexture.Create();
            Texture = renderTexture;

            container = new GameObject(name).transform;
            container.localPosition = position;
                
            modelContainer = new GameObject(name).transform;
            modelContainer.SetParent(container, false);
            modelContainer.localRotation = Quaternion.Euler(modelRotation);

            lights = new Light[lightSetups.Length];
            for (var index = 0; index < lightSetups.Length; index++)
            {
                var lightSetup = lightSetups[index];
                var light = new GameObject("Light " + index).AddComponent<Light>();
                var lightContainer = light.transform;
                lightContainer.SetParent(container);
                // 1 << layer is a mask with only that bit set, for example layer 8 gives 256. Each
                // light therefore affects only objects on this layer.
                light.cullingMask = 1 << layer;
                light.type = lightSetup.Type;
                light.intensity = lightSetup.Intensity;
                lightContainer.localPosition = lightSetup.Position;
                light.transform.localRotation = Quaternion.Euler(lightSetup.Rotation);
                lights[index] = light;
            }

            camera = new GameObject("Camera").AddComponent<Camera>();
            var cameraContainer = camera.transform;
            cameraContainer.SetParent(container);
            camera.clearFlags = CameraClearFlags.SolidColor;
            // Clearing to transparent means the texture shows only the model over whatever UI lies
            // behind it.
            camera.backgroundColor = Color.clear;
            camera.cullingMask = 1 << layer;
            // A FOV of zero or less gives an orthographic camera. Any positive value is used as
            // the perspective field of view.
            camera.orthographic = cameraSetup.FOV <= 0;
            if (!camera.orthographic)
            {
                camera.fieldOfView = cameraSetup.FOV;
            }

            cameraContainer.localPosition = cameraSetup.Position;
            cameraContainer.localRotation = Quaternion.Euler(cameraSetup.Rotation);
            camera.targetTexture = renderTexture;

            // The model is parented to modelContainer, so it inherits modelRotation, while
            // container supplies the position.
            modelTransform = Object.Instantiate(modelResource, modelContainer).GetComponent<Transform>();
            
            SetLayer(modelTransform);
            animatedModel = modelTransform.GetComponent<AnimatedModelComponent>();
            // Both the view and its RawImage stop receiving raycasts, so touches pass through the
            // model to what lies beneath.
            RaycastTarget = false;
            RawImage.RawImageComponent.raycastTarget = false;
        }

        public void PlayAnimation(int id)
        {
            animatedModel.Play(id);
        }

        public float GetCurrentAnimationLength()
        {
            return animatedModel.GetCurrentAnimationLength();
        }
    }

    public readonly struct CameraSetup
    {
        public readonly float FOV;
        public readonly Vector3 Position;
        public readonly Vector3 Rotation;

        public CameraSetup(float fov, Vector3 position, Vector3 rotation)
        {
            FOV = fov;
            Position = position;
            Rotation = rotation;
        }
    }

    public readonly struct LightSetup
    {
        public readonly LightType Type;
        public readonly float Intensity;
        public readonly Vector3 Position;
        public readonly Vector3 Rotation;

        public LightSetup(LightType type, float intensity, Vector3 position, Vector3 rotation)
        {
            Type = type;
            Intensity = intensity;
            Position = position;
            Rotation = rotation;
        }
    }
}
