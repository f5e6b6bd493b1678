/*
 * Shows a splash screen while the app starts up, then removes it once the main UI has been
 * attached. Start launches the fade-in coroutine. Once the fade-in sets isFadedIn, Update starts
 * Init, which bootstraps the backend, checks for a required update, logs in the last user, loads
 * mandatory data and adds UIController. When Init sets initialized, Update starts the fade-out,
 * which ends by destroying the preloader object. The flags shared between Update, Init and the
 * coroutines decide which step runs next, and the editor skip path bypasses the fades entirely.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Analytics;
using PeldaRia.Configurations;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Threading;
using Sydenor.Backend;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Analytics;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Logging.Startup;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.UI;
using Sydenor.UI.Common.Consts;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor
{
    public class UIControllerPreloader : MonoBehaviourWithLog
    {
        /// <summary>
        /// When true and running in the editor, Start runs Init directly and destroys the preloader
        /// with no fades.
        /// </summary>
        [SerializeField]
        private bool skipInEditor;

        [SerializeField]
        private GameObject gameObjectToPlaceUIController;

        [SerializeField]
        private Image background;

        [SerializeField]
        private Image logo;

        [SerializeField]
        private TextMeshProUGUI text;

        /// <summary>
        /// Length in seconds of each alpha tween, timed with realtimeSinceStartup so Time.timeScale
        /// does not affect it.
        /// </summary>
        [SerializeField]
        private float fadeDuration;

        /// <summary>
        /// Seconds waited after starting each tween stage; tweens run on their own, so a delay
        /// shorter than fadeDuration lets stages overlap.
        /// </summary>
        [SerializeField]
        private float delay;

        /// <summary>
        /// Minimum real seconds between the end of the fade-in and the start of the fade-out
        /// tweens.
        /// </summary>
        [SerializeField]
        private float minimumLogoDelay;

        /// <summary>
        /// Gate for Update: set at the end of the fade-in and cleared when the fade-out starts.
        /// </summary>
        private bool isFadedIn;
        private bool initialized;
        private bool initializing;
        private bool fadeOutStarted;
        private float fadeInTime;
        /// <summary>
        /// Null on the editor skip path, which is why it is disposed with the null-conditional
        /// operator.
        /// </summary>
        private IDisposable splashWaitSpan;

        private void Awake()
        {
            // Logo and text start fully transparent so the 0-to-1 fade-in does not flash; the
            // background keeps its authored alpha.
            logo.color = Colors.White0;
            Color c = text.color;
            c.a = 0;
            text.color = c;
        }

        private void Start()
        {
            if (skipInEditor && SystemConfig.IsEditor)
            {
                // The continuation runs on the captured main-thread context, so Destroy is called
                // from Unity's thread whether Init succeeded or failed.
                Init().ContinueWith(_ =>
                {
                    DestroyPreloader();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                return;
            }

            // This telemetry marks the window during which the splash is on screen
            // before the fade-in has finished.
            splashWaitSpan = StartupTelemetry.Span("splash_wait");
            StartCoroutine(FadeInCoroutine());
        }

        private void Update()
        {
            if (!isFadedIn)
            {
                return;
            }

            if (!initializing)
            {
                // Started without awaiting; Init sets initializing before its first await, so
                // later frames do not start it again.
                Init().AsyncCall();
            }

            if (initialized && !fadeOutStarted)
            {
                FadeOut();
            }
        }

        private void FadeOut()
        {
            StartCoroutine(FadeOutCoroutine());
            // Set in the same frame the coroutine starts, so the next Update cannot start a second
            // fade-out.
            fadeOutStarted = true;
        }

        private async Task Init()
        {
            initializing = true;

            //don't take into account second instance process in init flow
            //we need to force quit in this helper script or any other place
            //as we supress possible to hit exceptions thrown in init methods below so that Application.force quit is not performed there
            if (AppBootstrapper.IsSecondaryInstance)
            {
                // Returns before initialized is set, so Update never triggers the fade-out for
                // this instance.
                log.Debug("Secondary app instance is quitting, skipping the app initialization");
                return;
            }

            try
            {
                using (StartupTelemetry.Span("bootstrap_init"))
                {
                    AppBootstrapper.Init();
                }
            }
            catch (Exception e)
            {
                // A bootstrap failure is fatal: it is logged, the app quits with code -1, and the
                // remaining steps are skipped.
                log.Fatal(e, "Backend init failed: " + ExceptionUtils.StrictToString(e));
                ApplicationUtils.Quit(-1);
                return;
            }

            var config = BuildConfig.GetInstance();
            // Must run after AppBootstrapper.Init and before the login flow below.
            Platform.UpdateWithBuildInfo(config.IsPhoneBuild, config.Platform);

            //connect user
            //code will process by 2 variants:
            //1. no user -> force update is ok
            //2. user exists -> check for force update with await: on any exception or timeout - init app
            await CheckAndLoginUser();

            // Splash finished its job (login + update check + mandatory data).
            // Create UIController before dismissing splash so the main canvas
            // has time to start loading behind the splash image.
            StartupTelemetry.Mark("ui_start");
            // Reached for every outcome of CheckAndLoginUser, including update required or no
            // user; the awaited result is not used here.
            gameObjectToPlaceUIController.AddComponent<UIController>();
            initialized = true;
        }

        /// <summary>
        /// The update check runs first; if an update is required, login is skipped and null
        /// returned. Mandatory data is loaded only when a user was logged in.
        /// </summary>
        private async Task<IUserProfile> CheckAndLoginUser()
        {
            if (await TryIsAppUpdateRequired())
            {
                StartupTelemetry.SetContext("outcome", "update_required");
                return null;
            }
            IUserProfile user = await TryLoginLastLoggedUser();
            if (user is not null)
            {
                await TryLoadMandatoryData();
            }
            return user;
        }

        /// <summary>
        /// Returns null for no saved user or any failure. A rejected refresh token is logged as a
        /// warning; other errors are logged as errors. Analytics events are sent without awaiting.
        /// </summary>
        private async Task<IUserProfile> TryLoginLastLoggedUser()
        {
            using (StartupTelemetry.Span("login"))
            {
                var loginAnalyticsEventManager = IoC.Get<ILoginAnalyticsEventManager>();
                try
                {
                    IUserProfile user = await IoC.Get<ILoginManager>().LoginLastLoggedUser();
                    StartupTelemetry.SetContext("auto_login", user is not null);
                    if (user is not null)
                    {
                        loginAnalyticsEventManager.SendLoginSucceededAsync(AuthType.UserId, user).AsyncCall();
                    }
                    return user;
                }
                catch (OAuth2InvalidGrantException e)
                {
                    StartupTelemetry.SetContext("auto_login", false);
                    log.Warn("{Name} refresh token rejected, user has to log in again [Code: {Code}]", nameof(TryLoginLastLoggedUser), e.Code);
                    loginAnalyticsEventManager.SendLoginFailedAsync(AuthType.UserId, e.ToAnalyticReasonMessage()).AsyncCall();
                    return null;
                }
                catch (Exception e)
                {
                    StartupTelemetry.SetContext("auto_login", false);
                    log.Error(e, "{Name} failed: {Message}", nameof(TryLoginLastLoggedUser), e.Message);
                    loginAnalyticsEventManager.SendLoginFailedAsync(AuthType.UserId, e.ToAnalyticReasonMessage()).AsyncCall();
                    return null;
                }
            }
        }

        private async Task TryLoadMandatoryData()
        {
            try
            {
                // Passes a default cancellation token; a failure is logged and ignored, so startup
                // continues without this data.
                await IoC.Get<UserContainer>().MandatoryDataInit(default);
            }
            catch (Exception e)
            {
                log.Warn(e, "{MethodName} failed: {Message}", nameof(TryLoadMandatoryData), e.Message);
            }
        }

        /// <summary>
        /// Checks in order: the required flag already set returns true; fresh cached info returns
        /// the flag; otherwise the network check runs. The result is false if that check returns
        /// false or anything throws. The chosen path is recorded as update_source.
        /// </summary>
        private async Task<bool> TryIsAppUpdateRequired()
        {
            using (StartupTelemetry.Span("update_check"))
            {
                try
                {
                    AppVersionManager appVersionManager = IoC.Get<AppVersionManager>();
                    if (appVersionManager.IsRequiredUpdate)
                    {
                        StartupTelemetry.SetContext("update_source", "required");
                        return true;
                    }
                    // Cached info is fresh enough for this session, so skip the
                    // network call but still enforce the required flag.
                    if (appVersionManager.IsUpdateInfoFreshForStartup())
                    {
                        StartupTelemetry.SetContext("update_source", "cached");
                        return appVersionManager.IsRequiredUpdate;
                    }
                    // Nothing fresh is cached, so block on the version check round trip.
                    StartupTelemetry.SetContext("update_source", "network");
                    if (await appVersionManager.CheckForUpdateAsync(default))
                    {
                        return appVersionManager.IsRequiredUpdate;
                    }
                }
                catch (Exception e)
                {
                    StartupTelemetry.SetContext("update_source", "error");
                    log.Warn(e, "{MethodName} failed: {Message}", nameof(TryIsAppUpdateRequired), e.Message);
                }

                return false;
            }
        }

        private IEnumerator FadeInCoroutine()
        {
            isFadedIn = false;

            // Three frame yields come before any tween starts.
            yield return null;
            yield return null;
            yield return null;

            StartCoroutine(TweenAlphaCoroutine(logo, 0f, 1f, fadeDuration));
            StartCoroutine(TweenAlphaCoroutine(text, 0f, 1f, fadeDuration));
            // The fade-in completes three frames plus delay seconds plus one frame after it
            // starts. For example, with delay 0.5 and fadeDuration 1, isFadedIn turns true while
            // the tweens are still halfway through.
            yield return new WaitForSeconds(delay);

            yield return null;

            // Anchors the minimumLogoDelay check in the fade-out.
            fadeInTime = Time.realtimeSinceStartup;
            splashWaitSpan?.Dispose();

            isFadedIn = true;
        }

        private IEnumerator FadeOutCoroutine()
        {
            isFadedIn = false;

            yield return null;

            // For example, with fadeInTime 2.0 and minimumLogoDelay 1.5, the text and logo tweens
            // start no earlier than 3.5 real seconds since startup.
            yield return new WaitUntil(() => Time.realtimeSinceStartup > fadeInTime + minimumLogoDelay);

            StartCoroutine(TweenAlphaCoroutine(text, 1f, 0f, fadeDuration));
            StartCoroutine(TweenAlphaCoroutine(logo, 1f, 0f, fadeDuration));
            yield return new WaitForSeconds(delay);

            // The background starts fading only after the text and logo stage has had delay
            // seconds.
            StartCoroutine(TweenAlphaCoroutine(background, 1f, 0f, fadeDuration));

            yield return new WaitForSeconds(delay);

            yield return null;

            DestroyPreloader();
        }

        private void DestroyPreloader()
        {
            var go = gameObject;
            // Deactivating hides the splash at once; Unity carries out Destroy later, at the end
            // of the current frame.
            go.SetActive(false);
            Destroy(go);
        }

        /// <summary>
        /// Changes only the alpha of graphic, keeping its RGB. Each pass samples real time, maps it
        /// between (timeStart, from) and (timeStart + duration, to), and clamps the result to 0..1.
        /// With a duration of 0 the loop never runs, so the alpha is left unchanged.
        /// </summary>
        private static IEnumerator TweenAlphaCoroutine<T>(T graphic, float from, float to, float duration) where T : Graphic
        {
            float timeStart = Time.realtimeSinceStartup;
            float timeCurrent = timeStart;
            while (timeCurrent < timeStart + duration)
            {
                timeCurrent = Time.realtimeSinceStartup;
                Color c = graphic.color;
                c.a = VTMath.Clamp01(
                    VTMath.Lerp(timeStart, from, timeStart + duration, to, timeCurrent)
                );
                graphic.color = c;
                // Waits for the end of the frame, so each new alpha is applied once per rendered
                // frame.
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
