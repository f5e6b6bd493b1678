/*
 * Loads every known feature flag from the backend in one request once a user profile is available,
 * and caches the typed values for synchronous reads. The requests are scoped by device,
 * environment and user contexts. Reads return the caller's default until initialization succeeds,
 * and also when a flag is missing or holds a value of the wrong type. Update notifications from
 * the event aggregator are debounced. After the last one in a burst, each pending key is
 * re-fetched, and a FeatureFlagChangedMessage is published when its value differs. Logging out
 * drops the user context and empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.FeatureFlags.Messages;
using Sydenor.Backend.Settings;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.FeatureFlags.Model;
using Sydenor.Backend.User.Model;
using JetBrains.Annotations;
using NLog;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using Sydenor.Backend;
using PeldaRia.Logging;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.FeatureFlags
{
    [UsedImplicitly]
    public class FeatureFlagManager : EventAggregatorSubscriber, IFeatureFlagManager, Caliburn.Micro.IHandle<FeatureFlagUpdateReceivedMessage>
    {
        /// <summary>
        /// Shared logger; every message is prefixed with "[FF]".
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Client used both for the bulk load in InitAsync and for single-flag fetches in
        /// FetchAsync.
        /// </summary>
        private readonly IBffFeatureFlagClient ffClient;
        
        /// <summary>
        /// Sent with every backend request. The constructor adds the device and environment
        /// contexts, InitAsync appends the user context, and OnUserLogout removes it.
        /// </summary>
        private readonly List<FeatureFlagContext> contexts;

        /// <summary>
        /// Gates Get and TryRefreshFlag. It is set only after a successful bulk load, and
        /// OnUserLogout does not reset it, so reads after logout hit an emptied cache and return
        /// defaults.
        /// </summary>
        private bool IsInitialized { get; set; } = false;
        /// <summary>
        /// Quiet period a burst of update messages must leave before refreshing begins.
        /// </summary>
        private readonly TimeSpan notificationUpdateDelay = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Typed flag values. InitAsync fills it, TryRefreshFlag updates entries in place, and
        /// OnUserLogout clears it.
        /// </summary>
        private readonly Dictionary<FeatureFlagBff, FeatureFlagDetail> flagsCache = new();
        /// <summary>
        /// Source for the debounce wait currently running; null when no wait is pending.
        /// </summary>
        private CancellationTokenSource delayCancellationToken;
        /// <summary>
        /// Keys awaiting refresh. Being a set, repeated updates to one key within a burst cause a
        /// single refresh.
        /// </summary>
        private readonly HashSet<string> pendingFlagUpdates = new();

        public FeatureFlagManager(IBffFeatureFlagClient bffFeatureFlagClient, IBuildConfig buildConfig) : base(null, true)
        {
            ffClient = bffFeatureFlagClient;
            
            // The device context is keyed by the Unity device identifier; a missing GPU vendor is
            // sent as "na".
            FeatureFlagContext appContext = new FeatureFlagContext
            {
                Kind = "device",
                Key = UnityEngine.SystemInfo.deviceUniqueIdentifier,
                Attributes = new Dictionary<string, string?>
                {
                    {"platform", GetPlatform()},
                    {"os", UnityEngine.SystemInfo.operatingSystem},
                    {"cpu", UnityEngine.SystemInfo.processorType},
                    {"gpuVendor", UnityEngine.SystemInfo.graphicsDeviceVendor ?? "na"},
                    {"gpu", UnityEngine.SystemInfo.graphicsDeviceName}
                }
            };
            // The environment key is "dev" for debug builds and "prod" otherwise.
            FeatureFlagContext environment = new FeatureFlagContext
            {
                Kind = "environment",
                Key = buildConfig.IsDebug ? "dev" : "prod",
                Attributes = new Dictionary<string, string?>
                {
                    {"version", AppConfig.Version}
                }
            };

            contexts = new List<FeatureFlagContext>{appContext, environment};
        }

        /// <summary>
        /// Any exception is logged and swallowed, so on failure IsInitialized stays false and reads
        /// keep returning defaults. The user context is appended without removing an earlier one,
        /// so OnUserLogout must run before initializing for another user.
        /// </summary>
        public async Task InitAsync(IUserProfile userProfile)
        {
            Log.Info("[FF] Attempt to initialize feature flag manager.");
            try
            {
                // Height and weight use the invariant culture, so 72.5 is sent as "72.5" on any
                // locale rather than "72,5". Gender and unit system are lower-cased, and a missing
                // max heart rate is sent as a null attribute.
                FeatureFlagContext userContext = new FeatureFlagContext
                {
                    Kind = "user",
                    Key = userProfile.FirebaseUid,
                    Attributes = new Dictionary<string, string?>
                    {
                        { "email", userProfile.Email },
                        { "username", userProfile.Username },
                        { "countryCode", userProfile.CountryCode },
                        { "languageCode", userProfile.LanguageCode },
                        { "age", userProfile.Age.ToString() },
                        { "gender", userProfile.Gender.ToString().ToLower() },
                        { "height", userProfile.Height.ToString(CultureInfo.InvariantCulture) },
                        { "weight", userProfile.Weight.ToString(CultureInfo.InvariantCulture) },
                        { "ftp", userProfile.Ftp.ToString() },
                        { "maxHeartRate", userProfile.MaxHeartRate?.ToString() },
                        { "unitSystem", userProfile.UnitSystem.ToString().ToLower() }
                    }
                };
                contexts.Add(userContext);

                // Unknown is excluded because it maps to no real backend key.
                List<FeatureFlagBff> allFlags = Enum.GetValues(typeof(FeatureFlag)).Cast<FeatureFlag>()
                    .Where(f => f != FeatureFlag.Unknown)
                    .Select(f => f.ToFlag())
                    .ToList();
                // Indexed by key so that each requested flag can be matched to its result. Flags
                // absent from the response are never cached and read as defaults. A duplicate key
                // in the response makes ToDictionary throw and aborts initialization.
                Dictionary<string,FeatureFlagDetailContractData?> bffFlags = (await ffClient.GetAllDetails(contexts, allFlags.Select(f => f.Flag).ToList()))
                    .ToDictionary(f => f.Flag, f => f);
                foreach (FeatureFlagBff bffFlag in allFlags)
                {
                    if (bffFlags.TryGetValue(bffFlag.Flag, out FeatureFlagDetailContractData? flagDetail))
                    {
                        try
                        {
                            // Values arrive as JsonElement and are converted to the CLR type that
                            // Get<T> later pattern-matches. Float is stored as float, not double,
                            // and JSON flags are stored as text.
                            object value = flagDetail.Value;
                            object flagValue = bffFlag.Type switch
                            {
                                FeatureFlagType.Bool => ((System.Text.Json.JsonElement) value).GetBoolean(),
                                FeatureFlagType.Int => ((System.Text.Json.JsonElement) value).GetInt32(),
                                FeatureFlagType.Float => (float) ((System.Text.Json.JsonElement) value).GetDouble(),
                                FeatureFlagType.String => ((System.Text.Json.JsonElement) value).GetString(),
                                FeatureFlagType.Json => GetJsonValue((System.Text.Json.JsonElement) value),
                                _ => throw new ArgumentOutOfRangeException()
                            };    
                            // A flag that failed to parse is skipped, while the remaining flags
                            // still load.
                            flagsCache[bffFlag] = new FeatureFlagDetail(flagValue, flagDetail.InExperiment);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, "[FF] Failed to parse feature flag [Flag: {FlagKey}, Type: {FlagType}, Value: {FlagValue}]]", bffFlag.Flag, bffFlag.Type, flagDetail?.Value);
                        }
                    }
                }
                // IsInitialized is set before the ready message is published, so a handler reading
                // switches immediately gets the loaded values.
                IsInitialized = true;
                // The messenger may be null, in which case no ready message is sent.
                messenger?.PublishOnBackgroundThread(new FeatureFlagManagerInitializedMessage());
            }
            catch (Exception e)
            {
                Log.Error(e, "[FF] Failed to initialize FF manager!");
            }
        }

        /// <summary>
        /// The typed getters below all delegate to Get, so they share its defaults and gating.
        /// </summary>
        public bool GetBool(FeatureFlag flag, bool defaultValue = false)
        {
            return Get(flag, defaultValue);
        }

        public int GetInt(FeatureFlag flag, int defaultValue = 0)
        {
            return Get(flag, defaultValue);
        }

        public float GetFloat(FeatureFlag flag, float defaultValue = 0)
        {
            return Get(flag, defaultValue);
        }

        public string GetString(FeatureFlag flag, string defaultValue = null)
        {
            return Get(flag, defaultValue);
        }

        /// <summary>
        /// JSON flags are cached as strings, so the value is read through GetString. A missing,
        /// empty or undeserializable value yields defaultValue, and deserialization errors are
        /// logged.
        /// </summary>
        public T GetJson<T>(FeatureFlag flag, T defaultValue = default)
        {
            string? raw = GetString(flag);
            if (string.IsNullOrEmpty(raw))
            {
                return defaultValue;
            }

            try
            {
                return raw.ToObject<T>();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[FF] Failed to deserialize JSON flag [Flag: {FlagKey}, JSON: {Json}]", flag, raw);
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the cached value only when its runtime type is exactly T. For example, GetInt on
        /// a flag cached as a string returns defaultValue. Every read of an in-experiment flag also
        /// starts a background fetch, whose result is not stored; the cached value is still
        /// returned.
        /// </summary>
        private T Get<T>(FeatureFlag flag, T defaultValue = default)
        {
            FeatureFlagBff bffFlag = flag.ToFlag();
            if (!IsInitialized)
            {
                Log.Warn("[FF] Feature flag client is not initialized, returning default [Flag: {FlagKey}, Def: {DefaultValue}]", bffFlag.Flag, defaultValue);
                return defaultValue;
            }

            flagsCache.TryGetValue(bffFlag, out FeatureFlagDetail featureFlagDetail);
            if (featureFlagDetail?.InExperiment == true)
            {
                FetchAsync(bffFlag).AsyncCall();
            }

            return featureFlagDetail?.Value is T value ? value : defaultValue;
        }

        /// <summary>
        /// Looks up the cached key by exact, case-sensitive text. Flags that were never cached are
        /// ignored, so an update cannot add new flags.
        /// </summary>
        private async Task TryRefreshFlag(string flag, CancellationToken ct)
        {
            if (!IsInitialized)
            {
                Log.Warn("[FF] Feature flag client is not initialized, cannot refresh [Flag: {FlagKey}]", flag);
                return;
            }

            FeatureFlagBff bffFlag = flagsCache.Keys.FirstOrDefault(f => f.Flag == flag);
            if (bffFlag == null)
            {
                return;
            }

            if (!flagsCache.TryGetValue(bffFlag, out FeatureFlagDetail cachedData) || cachedData == null)
            {
                Log.Warn("[FF] Feature flag not found in cache, cannot refresh [Flag: {FlagKey}]", flag);
                return;
            }

            object cachedValue = cachedData.Value;

            object newValue = await FetchAsync(bffFlag, ct);
            // Values are boxed, so Equals compares them by value: a cached 3 and a fetched 3
            // publish nothing.
            if (Equals(cachedValue, newValue))
            {
                return;
            }

            // The detail object is mutated, so InExperiment keeps the value from the initial load.
            flagsCache[bffFlag].Value = newValue;
            messenger?.PublishOnUIThreadAsync(new FeatureFlagChangedMessage(bffFlag.Flag, cachedValue, newValue));
        }

        /// <summary>
        /// Uses the same type switch and JSON-to-text conversion as InitAsync, so cached and
        /// fetched values have the same type and compare correctly.
        /// </summary>
        private async Task<object> FetchAsync(FeatureFlagBff bffFlag, CancellationToken ct = default)
        {
            return bffFlag.Type switch
            {
                FeatureFlagType.Bool => await ffClient.Get(bffFlag, contexts, false, ct),
                FeatureFlagType.Int => await ffClient.Get(bffFlag, contexts, 0, ct),
                FeatureFlagType.Float => await ffClient.Get(bffFlag, contexts, 0f, ct),
                FeatureFlagType.String => await ffClient.Get(bffFlag, contexts, (string)null, ct),
                FeatureFlagType.Json =>
                    GetJsonValue(await ffClient.Get(bffFlag, contexts, default(System.Text.Json.JsonElement), ct)),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// A JSON string yields its unquoted content, and any other kind yields raw JSON text. For
        /// example, "abc" becomes abc, while {"a":1} stays {"a":1}.
        /// </summary>
        private static string GetJsonValue(System.Text.Json.JsonElement element)
        {
            return element.ValueKind is System.Text.Json.JsonValueKind.String ? element.GetString() : element.GetRawText();
        }

        /// <summary>
        /// Only "user" contexts are removed; the device and environment contexts remain for the
        /// next InitAsync.
        /// </summary>
        public void OnUserLogout()
        {
            try
            {
                contexts.RemoveAll(c => c.Kind == "user");
                flagsCache.Clear();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[FF] Failed to remove user context!");
            }
        }

        /// <summary>
        /// Editor and player builds report the same platform name.
        /// </summary>
        private static string GetPlatform()
        {
            return Platform.RuntimePlatform switch
            {
                UnityEngine.RuntimePlatform.OSXEditor => "osx",
                UnityEngine.RuntimePlatform.OSXPlayer => "osx",
                UnityEngine.RuntimePlatform.WindowsPlayer => "win",
                UnityEngine.RuntimePlatform.WindowsEditor => "win",
                UnityEngine.RuntimePlatform.IPhonePlayer => "ios",
                UnityEngine.RuntimePlatform.Android => "android",
                UnityEngine.RuntimePlatform.tvOS => "tvos",
                _ => "unknown"
            };
        }

        private void DisposeCancellationToken()
        {
            delayCancellationToken?.Dispose();
            delayCancellationToken = null;
        }
        
        /// <summary>
        /// Debounces updates: each new message cancels the pending wait, and every key received
        /// within the burst is refreshed once the last wait completes.
        /// </summary>
        private async Task HandleFlagUpdateWithDelay(string flag)
        {
            try
            {
                // Locked, as update messages are handled on background threads.
                lock (pendingFlagUpdates) pendingFlagUpdates.Add(flag);
                // Cancelling the previous wait makes its Task.Delay throw
                // OperationCanceledException, so that call returns quietly and leaves its keys for
                // this one. For example, updates for A at 0 s and B at 0.5 s refresh both A and B
                // at 1.5 s.
                if (delayCancellationToken is not null)
                {
                    delayCancellationToken.Cancel();
                    DisposeCancellationToken();
                }
                
                delayCancellationToken = new CancellationTokenSource();
                // Kept so the finally block disposes the source only if no newer message has
                // replaced it.
                CancellationTokenSource delayCancellationTokenRef = delayCancellationToken;
                try
                {
                    await Task.Delay(notificationUpdateDelay, delayCancellationToken.Token);
                    // Refreshes use the same token, so a new message arriving mid-loop cancels the
                    // remaining refreshes and those keys stay pending for the next burst.
                    CancellationToken refreshToken = delayCancellationTokenRef.Token;
                    string[] pendingFlags;
                    // A snapshot is taken because other messages may modify the set while
                    // refreshes are awaited.
                    lock (pendingFlagUpdates) pendingFlags = pendingFlagUpdates.ToArray();
                    foreach (string pendingFlag in pendingFlags)
                    {
                        await TryRefreshFlag(pendingFlag, refreshToken);
                        // A key is removed only after its refresh completes, so a key whose
                        // refresh threw remains pending.
                        lock (pendingFlagUpdates) pendingFlagUpdates.Remove(pendingFlag);
                    }
                }
                catch (Exception ex)
                {
                    // Backend errors are logged as warnings and other failures as errors; none
                    // propagate.
                    switch (ex)
                    {
                        case OperationCanceledException:
                            return;
                        case BffApiErrorException { Error: not null } bffApiError:
                            Log.Warn("[FF] Error while trying to update FF value [Code: {Code}, Message: {Message}]", bffApiError.Error.Code, bffApiError.Error.Message);
                            return;
                        case BffApiException bffApiException:
                            Exception baseException = bffApiException.GetBaseException();
                            Log.Warn(baseException, "[FF] Error while trying to update FF value [Code: {Code}]", bffApiException.StatusCode);
                            return;
                        default:
                            Log.Error(ex, "[FF] Error while trying to update FF value [Message: {Message}]", ex.Message);
                            return;
                    }
                }
                finally
                {
                    if (ReferenceEquals(delayCancellationTokenRef, delayCancellationToken))
                    {
                        DisposeCancellationToken();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "[FF] Unhandled error during update FF value [Message: {Message}]", ex.Message);
            }
        }

        /// <summary>
        /// Disposes the pending debounce source along with the base resources.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            base.DoDisposeManaged();
            DisposeCancellationToken();
        }

        /// <summary>
        /// Ignores messages with no key; otherwise starts the debounce without awaiting it.
        /// </summary>
        void Caliburn.Micro.IHandle<FeatureFlagUpdateReceivedMessage>.Handle(FeatureFlagUpdateReceivedMessage message)
        {
            if (message is null || string.IsNullOrEmpty(message.FlagKey))
            {
                return;
            }
            
            HandleFlagUpdateWithDelay(message.FlagKey).AsyncCall();
        }
    }
}
