/*
 * Renders the scene object named "VideoCamera" into a new texture for a snapshot. Start must run
 * first to find that camera. TakeScreenshot sizes the capture, passes the rider-title flag false
 * to the AR controller during rendering and then restores its saved value. Capture then renders
 * into the camera's own render texture or a temporary one. A validity check rejects bad results,
 * which are destroyed. Any texture returned belongs to the caller.
 */
using JetBrains.Annotations;
using Sydenor.UI.Training.AR;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Training.Snapshots
{
    public class ScreenshotMaker : MonoBehaviour
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        const int MaxScreenshotHeight = 900;

        Camera arCamera;

        void Start()
        {
            var cameraGameObject = GameObject.Find("VideoCamera");
            // Stays null when no such object exists, so every later TakeScreenshot call warns and
            // returns null.
            this.arCamera = cameraGameObject == null ? null : cameraGameObject.GetComponent<Camera>();
        }

        public Texture2D TakeScreenshot(TrainingARController arController)
        {
            if (this.arCamera == null)
            {
                Log.Warn("Cannot take screenshot, AR camera not available!");
                return null;
            }

            var oldForceRiderLabelsVisibility = arController?.ForceRiderLabelsVisibility;
            arController?.ForceUpdateRiderTitles(false);

            var size = new Vector2Int(this.arCamera.pixelWidth, this.arCamera.pixelHeight);
            if (size.y > MaxScreenshotHeight)
            {
                // Keeps the aspect ratio. For example, 1920x1080 becomes 1920*900/1080 = 1600 wide
                // and 900 high.
                size = new Vector2Int((int)(size.x * MaxScreenshotHeight / (float)size.y), MaxScreenshotHeight);
            }

            var capturedTexture = CaptureScreenshot(this.arCamera, size.x, size.y);

            arController?.ForceUpdateRiderTitles(oldForceRiderLabelsVisibility);

            if (IsCapturedTextureValid(capturedTexture, size.x, size.y))
            {
                return capturedTexture;
            }
            Log.Warn($"Screenshot taken is not valid, ignoring!");
            Destroy(capturedTexture);
            return null;
        }


        Texture2D CaptureScreenshot(Camera targetCamera, int width, int height)
        {
            Log.Info("Capturing screenshot, camera {CameraName}", targetCamera.name);
            return Capture(targetCamera, width, height);
        }

        public static Texture2D Capture(Camera targetCamera, int width, int height)
        {
            // With no target of its own, the camera gets a temporary texture with a 24-bit depth
            // buffer, destroyed after the read.
            var releaseRenderTexture = targetCamera.targetTexture == null;
            var renderTexture = !releaseRenderTexture ? targetCamera.targetTexture : new RenderTexture(width, height, 24);

            // An existing target cannot be resized here, so a size mismatch yields null, which the
            // validity check then rejects.
            if (!releaseRenderTexture && (renderTexture.width != width || renderTexture.height != height))
            {
                Log.Warn("{MakerName}.{MethodName} fail: target render texture dimensions differ from specified parameters!",
                    nameof(ScreenshotMaker), nameof(Capture));
                return null;
            }

            var result = new Texture2D(width, height, TextureFormat.RGBA32, false);
            var captureRect = new Rect(0f, 0f, width, height);

            targetCamera.targetTexture = renderTexture;
            RenderTexture.active = renderTexture;
            targetCamera.Render();

            // ReadPixels copies from RenderTexture.active, so that must be set before this call
            // and cleared afterwards.
            result.ReadPixels(captureRect, 0, 0);
            RenderTexture.active = null;
            // Restores the camera's own target when it had one, otherwise clears the target so the
            // camera renders to screen afterwards.
            targetCamera.targetTexture = releaseRenderTexture ? null : renderTexture;
            // Uploads the read pixels to the texture on the GPU.
            result.Apply();

            if (releaseRenderTexture)
            {
                Destroy(renderTexture);
            }
            return result;
        }

        bool IsCapturedTextureValid([CanBeNull] Texture2D texture, int allegedWidth, int allegedHeight)
        {
            if (texture == null)
            {
                return false;
            }

            // Sizes below 10 pixels on either side are rejected.
            if (allegedWidth < 10 || allegedHeight < 10)
            {
                return false;
            }

            if (texture.width != allegedWidth || texture.height != allegedHeight)
            {
                return false;
            }

            // A center pixel with alpha below 0.5 is taken as a failed or empty render.
            var pixel = texture.GetPixel(allegedWidth / 2, allegedHeight / 2);
            if (pixel.a < 0.5f)
            {
                return false;
            }

            return true;
        }
    }
}
