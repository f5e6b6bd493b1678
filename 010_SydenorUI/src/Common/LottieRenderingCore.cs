/*
 * Renders a Lottie animation off-screen into two alternating native pixel buffers and hands each
 * finished frame to OnRendered; UpdateTextureData can copy a frame into a texture from
 * CreateTexture. The constructor creates the native animation and, through InitAnimation, the
 * buffers. If either fails, ready stays false and play, first-frame and texture calls do nothing.
 * Only one render task exists at a time: a new play or first-frame render first cancels and awaits
 * the previous one, then tracks its own task until it completes. Dispose runs the same abort
 * before freeing the animation and buffers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.LottieLib;
using PeldaRia.Utils.Threading;
using PeldaRia.Logging;
using Sydenor.UI.Utils;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;

namespace Sydenor.UI.Common
{
    /// <summary>
    ///     Class providing lottie rendering without UI.
    /// </summary>
    public class LottieRenderingCore : IDisposable
    {
        /// <summary>
        ///     Rendering result passing action.
        /// </summary>
        public Action<NativeArray<Color32>> OnRendered { get; set; }

        /// <summary>
        ///     Animation end notification action.
        /// </summary>
        public Action OnAnimationEnded { get; set; }

        private readonly bool repeat;
        /// <summary>
        /// Set only by InitAnimation once the buffers exist. Disposal clears it first, which stops
        /// new plays and makes later frame renders return early.
        /// </summary>
        private bool ready;

        private NativeLottieAnimation animation;

        /// <summary>
        /// Non-null while a play or first-frame render runs. PlayAnimationAsync with
        /// restartIfPlaying false checks it to leave a running play alone.
        /// </summary>
        private Task animationRenderingTask;
        private CancellationTokenSource animationRenderingCts;

        private Vector2Int animationResolution;
        private uint bytesPerLine;

        private NativeArray<Color32> buffer1;
        private NativeArray<Color32> buffer2;

        /// <summary>
        /// Buffer most recently handed to OnRendered. The next frame renders into the other buffer,
        /// so the consumer's current frame is not overwritten while the next is drawn.
        /// </summary>
        private NativeArray<Color32> lastBuffer;

        protected static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        ///     .ctor() of lottie rendering core.
        /// </summary>
        /// <param name="animationAsset">Lottie animation asset to be rendered</param>
        /// <param name="size">Rendering size</param>
        /// <param name="repeat">Repeat animation?</param>
        public LottieRenderingCore(LottieAnimationAsset animationAsset, Vector2Int size, bool repeat)
        {
            if (!SystemSupportHelper.IsLottieSupported)
            {
                throw new NotSupportedException(
                    $"Lottie animations are disabled on this platform {SystemInfo.operatingSystemFamily}.");
            }
            
            // Returning early leaves ready false, so every play and texture request on this
            // instance is ignored.
            if (animationAsset == null)
            {
                Log.Error("Lottie animation asset is null!");
                return;
            }
            
            animationAsset.CacheKey += DateTime.UtcNow.Ticks.ToString();
            animation = animationAsset.CreateNativeAnimation();
            if (!animation.IsCreated)
            {
                Log.Error("Creating animation from asset {Path} has failed!", animationAsset.ResourcePath);
                return;
            }

            animationResolution = size;
            this.repeat = repeat;

            InitAnimation();
        }
        
        /// <summary>
        ///     Properly dispose all objects.
        /// </summary>
        public void Dispose()
        {
            // Fire-and-forget: the buffers are freed only after any running render is cancelled
            // and awaited, so they may still be alive when this returns.
            DisposeWhenReady().AsyncCall();
        }
        
        /// <summary>
        ///     Create rendering result texture.
        /// </summary>
        /// <returns>Texture</returns>
        public Texture2D CreateTexture()
        {
            if (!ready)
            {
                Log.Error("Lottie animation is not loaded, can't create texture");
                return null;
            }
            
            // The texture is sized to the render resolution without mipmaps and cleared to
            // transparent, so nothing stale shows before the first frame.
            var texture = new Texture2D(animationResolution.x, animationResolution.y, TextureFormat.BGRA32, false);
            var pixels = new Color32[texture.width * texture.height];
            Array.Fill(pixels, new Color32(0, 0, 0, 0));
            texture.SetPixels32(pixels);
            texture.Apply(false);

            return texture;
        }

        /// <summary>
        ///     Update rendered texture.
        /// </summary>
        /// <param name="texture">Texture</param>
        /// <param name="buffer">Buffer</param>
        public void UpdateTextureData(Texture2D texture, NativeArray<Color32> buffer)
        {
            if (texture == null)
            {
                Log.Error("Texture or buffer is null (texture:{TextureOk}, buffer:{BufferOk})", texture == null ?  "null" : "ok", "ok");
                return;
            }

            // The copy below is raw memory, so sizes must match exactly. A 200x100 texture needs a
            // 20000-element buffer, and 80000 bytes are copied.
            if (texture.width * texture.height != buffer.Length)
            {
                Log.Error("Texture size {textureWidth}x{textureHeight} does not match buffer size {bufferLength}", texture.width, texture.height, buffer.Length);
                return;
            }

            unsafe
            {
                var ptr = texture.GetRawTextureData<Color32>().GetUnsafePtr();
                UnsafeUtility.MemCpy(ptr, NativeArrayUnsafeUtility.GetUnsafePtr(buffer), buffer.Length * UnsafeUtility.SizeOf<Color32>());
            }

            texture.Apply(true);
        }

        /// <summary>
        ///     Play lottie animation.
        /// </summary>
        /// <param name="restartIfPlaying">Restart if already playing?</param>
        public void PlayAnimation(bool restartIfPlaying = true)
        {
            PlayAnimationAsync(restartIfPlaying).AsyncCall();
        }
        
        /// <summary>
        ///     Render lottie animation first frame only.
        /// </summary>
        public void RenderFirstFrame()
        {
            RenderFirstFrameAsync().AsyncCall();
        }

        private async Task PlayAnimationAsync(bool restartIfPlaying)
        {
            if (!ready)
            {
                return;
            }
            
            // With false, a running play keeps going; with true, it is cancelled and restarted
            // from frame 0.
            if (!restartIfPlaying && animationRenderingTask != null)
            {
                return;
            }
            
            try
            {
                await AbortCurrentRender();
                animationRenderingCts = new CancellationTokenSource();
                animationRenderingTask = AnimationRenderInternal(animationRenderingCts.Token);
                // Awaiting keeps the task recorded until playback ends, then clears it so a later
                // non-restarting call can start again.
                await FinishCurrentRender();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while playing animation");
                // Clearing the task after a failure stops it from blocking later non-restarting
                // plays.
                animationRenderingTask = null;
            }
        }
        
        private async Task RenderFirstFrameAsync()
        {
            if (!ready)
            {
                return;
            }

            try
            {
                await AbortCurrentRender();
                animationRenderingCts = new CancellationTokenSource();
                // Frame 0 goes through the same cancel-and-track path as playback, so this also
                // interrupts a running play.
                animationRenderingTask = RenderFrameInternal(0, animationRenderingCts.Token);
                await FinishCurrentRender();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while playing animation");
                animationRenderingTask = null;
            }
        }

        private async Task DisposeWhenReady()
        {
            // Cleared before awaiting, so calls that arrive during disposal return early instead
            // of starting work on buffers about to be freed.
            ready = false;

            await AbortCurrentRender();
            animation.Dispose();

            buffer1.Dispose();
            buffer2.Dispose();
        }

        private void InitAnimation()
        {
            ready = false;

            // A failed animation or a resolution under 2x2 leaves ready false and allocates
            // nothing.
            if (!animation.IsCreated || animationResolution.x < 2 || animationResolution.y < 2)
            {
                return;
            }

            buffer1 = new NativeArray<Color32>(animationResolution.x * animationResolution.y, Allocator.Persistent,
                NativeArrayOptions.ClearMemory);
            buffer2 = new NativeArray<Color32>(animationResolution.x * animationResolution.y, Allocator.Persistent,
                NativeArrayOptions.ClearMemory);

            lastBuffer = buffer1;
            
            // Row stride in bytes for the renderer, e.g. 800 for a 200-pixel-wide frame.
            bytesPerLine = (uint)(animationResolution.x * UnsafeUtility.SizeOf<Color32>());
            ready = true;
        }

        private async Task AbortCurrentRender()
        {
            if (animationRenderingTask != null)
            {
                // Cancellation is cooperative. Awaiting the task ensures no render is still
                // writing into a buffer when the caller continues.
                animationRenderingCts.Cancel();
                await animationRenderingTask;
                animationRenderingTask = null;
            }
        }

        private async Task FinishCurrentRender()
        {
            if (animationRenderingTask != null)
            {
                await animationRenderingTask;
                animationRenderingTask = null;
            }
        }

        private async Task AnimationRenderInternal(CancellationToken ct)
        {
            double frameRate = animation.GetFrameRate();
            uint frameCount = animation.GetTotalFrame();
            // Frame n is due at startTime + n * frameDuration. At 25 fps frames are 40 ms apart,
            // so frame 10 is due 0.4 s after start.
            TimeSpan frameDuration = TimeSpan.FromMilliseconds(1000.0 / frameRate);

            uint currentFrame = 0;
            var startTime = Time.time;
            while (!ct.IsCancellationRequested)
            {
                if (currentFrame >= frameCount)
                {
                    if (repeat)
                    {
                        // Restarting the clock measures the new pass's timing from now.
                        currentFrame = 0;
                        startTime = Time.time;
                    }
                    else
                    {
                        OnAnimationEnded?.Invoke();
                        return;
                    }
                }
                else
                {
                    var time = startTime + currentFrame * frameDuration.TotalSeconds;
                    // A late frame renders at once and no frames are skipped, so slow rendering
                    // stretches playback rather than dropping frames.
                    if (time > Time.time)
                    {
                        // The delay ignores the token, so a cancel during the wait takes effect
                        // only when it ends, at the check below.
                        await Task.Delay(TimeSpan.FromSeconds(time - Time.time));
                    }

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }

                    await RenderFrameInternal(currentFrame, ct);

                    ++currentFrame;
                }
            }
        }

        private async Task RenderFrameInternal(uint frame, CancellationToken ct)
        {
            if (!ready)
            {
                return;
            }

            // Picks the buffer not last handed out. With lastBuffer = buffer1 it renders into
            // buffer2, and the next call goes back to buffer1.
            var bufferToRenderTo = lastBuffer == buffer1 ? buffer2 : buffer1;

            await Task.Run(() =>
            {
                animation.Render(frame, (uint)animationResolution.x, (uint)animationResolution.y, bufferToRenderTo,
                    bytesPerLine);
            });

            // A cancelled frame is discarded: lastBuffer stays unchanged, so the next render
            // reuses the buffer just written, and OnRendered never sees it.
            if (ct.IsCancellationRequested)
            {
                return;
            }
            
            lastBuffer = bufferToRenderTo;
            OnRendered?.Invoke(lastBuffer);
        }
    }
}
