/*
 * Defines the exception that aborts a training start with a categorized reason, plus helpers that
 * wrap async calls made during the start. Optional calls log a failure, may show a warning toast,
 * and return the type's default value so the start can continue. Mandatory calls turn a failure
 * into a TrainingStartException carrying either the network or the service reason the caller
 * supplies. Both kinds let cancellation through unchanged. ToUserMessage turns a caught
 * exception's reason into a localized message for display.
 */
using Sydenor.Http.Auth.Exceptions;
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Logging;
using NLog;
using System.Net.Http;
using System.Threading.Tasks;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.Auth.OAuth2;
using System.Runtime.CompilerServices;

namespace Sydenor.UI.Training
{
    public class TrainingStartException : Exception
    {
        public TrainingStartFailureReason Reason { get; }

        /// <summary>
        /// The exception message is the enum member's name, so logs show the reason even without
        /// reading Reason.
        /// </summary>
        public TrainingStartException(TrainingStartFailureReason reason, Exception innerEx = null) : base(reason.ToString(), innerEx)
        {
            Reason = reason;
        }
    }

    public static class TrainingStartUtils
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// callerName is filled with the calling member's name unless passed explicitly, and it
        /// tags the log lines. A non-empty userMessage is shown as a warning toast on any failure.
        /// </summary>
        public static async Task<T> HandleOptionalTaskAsync<T>(
            Func<Task<T>> action,
            [CallerMemberName] string callerName = null,
            string userMessage = null
        )
        {
            try
            {
                return await action();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (TimeoutException te)
            {
                Log.Warn(te, "Optional data fetch failed with timeout [Caller: {CallerName}]", callerName);
                TrainingStartUtils.ShowRaceEventJoinWarning<T>(userMessage);
                // default means null for reference types and zero or false for value types, so
                // callers must read those as no data.
                return default;
            }
            catch (HttpRequestException hre)
            {
                Log.Warn(hre, "Optional data fetch failed with http request exception [Caller: {CallerName}]", callerName);
                TrainingStartUtils.ShowRaceEventJoinWarning<T>(userMessage);
                return default;
            }
            catch (OAuth2InvalidGrantException oauthe)
            {
                Log.Warn(oauthe, "Optional data fetch failed with invalid grant exception [Caller: {CallerName}]", callerName);
                TrainingStartUtils.ShowRaceEventJoinWarning<T>(userMessage);
                return default;
            }
            catch (BffException bffe)
            {
                // BffException and unknown failures are logged at error level, unlike the
                // transport failures above.
                Log.Error(bffe, "Optional data fetch failed with bff exception [Caller: {CallerName}]", callerName);
                TrainingStartUtils.ShowRaceEventJoinWarning<T>(userMessage);
                return default;
            }
            catch (Exception e)
            {
                Log.Error(e, "Optional data fetch failed with unknown exception [Caller: {CallerName}]", callerName);
                TrainingStartUtils.ShowRaceEventJoinWarning<T>(userMessage);
                return default;
            }
        }

        /// <summary>
        /// networkReason covers timeout, HTTP and invalid-grant failures, including when they
        /// arrive wrapped in a BffException. serviceReason covers any other BffException, and
        /// anything else becomes Unknown. For example, a BffException wrapping a TimeoutException
        /// yields networkReason, while one wrapping an unrelated exception yields serviceReason.
        /// </summary>
        public static async Task<T> HandleMandatoryTaskAsync<T>(Func<Task<T>> action, TrainingStartFailureReason networkReason,
                                                                TrainingStartFailureReason serviceReason)
        {
            try
            {
                return await action();
            }
            catch (OperationCanceledException)
            {
                // This catch must come before the generic one, or cancellation would become a
                // TrainingStartException with reason Unknown.
                throw;
            }
            catch (TimeoutException t)
            {
                throw new TrainingStartException(networkReason, t);
            }
            catch (HttpRequestException he)
            {
                throw new TrainingStartException(networkReason, he);
            }
            catch (OAuth2InvalidGrantException oauthe)
            {
                throw new TrainingStartException(networkReason, oauthe);
            }
            catch (BffException bffe)
            {
                // A null inner exception matches no type pattern here and falls to the default
                // branch, giving serviceReason.
                switch (bffe.InnerException)
                {
                    case OperationCanceledException:
                        // The inner cancellation itself is thrown, not the wrapper, so callers
                        // that handle OperationCanceledException see it.
                        throw bffe.InnerException;
                    case HttpRequestException _:
                    case TimeoutException _:
                    case OAuth2InvalidGrantException _:
                        throw new TrainingStartException(networkReason, bffe);
                    default:
                        throw new TrainingStartException(serviceReason, bffe);
                }
            }
            catch (Exception e)
            {
                // A TrainingStartException thrown inside action also reaches this catch and is
                // rewrapped with reason Unknown.
                throw new TrainingStartException(TrainingStartFailureReason.Unknown, e);
            }
        }

        /// <summary>
        /// Applies the same translation as the generic overload to actions that return no value.
        /// </summary>
        public static async Task HandleMandatoryTaskAsync(Func<Task> action, TrainingStartFailureReason networkReason,
                                                          TrainingStartFailureReason serviceReason)
        {
            try
            {
                await action();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (TimeoutException t)
            {
                throw new TrainingStartException(networkReason, t);
            }
            catch (HttpRequestException he)
            {
                throw new TrainingStartException(networkReason, he);
            }
            catch (OAuth2InvalidGrantException oauthe)
            {
                throw new TrainingStartException(networkReason, oauthe);
            }
            catch (BffException bffe)
            {
                switch (bffe.InnerException)
                {
                    case OperationCanceledException:
                        throw bffe.InnerException;
                    case HttpRequestException _:
                    case TimeoutException _:
                    case OAuth2InvalidGrantException _:
                        throw new TrainingStartException(networkReason, bffe);
                    default:
                        throw new TrainingStartException(serviceReason, bffe);
                }
            }
            catch (Exception e)
            {
                throw new TrainingStartException(TrainingStartFailureReason.Unknown, e);
            }
        }

        /// <summary>
        /// A null or empty message shows nothing; HandleOptionalTaskAsync has already logged the
        /// failure.
        /// </summary>
        internal static void ShowRaceEventJoinWarning<T>(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                new Toast(message, ToastStyle.Warning).Show();
            }
        }

        public static string ToUserMessage(this TrainingStartException ex)
        {
            // A null exception makes ex?.Reason null, which only the discard arm matches, so it
            // gets the unknown-failure text, as does any reason not listed.
            return ex?.Reason switch
            {
                TrainingStartFailureReason.Unknown => I18n.Get("TrainingStartFailureUnknown"),
                TrainingStartFailureReason.EventFetchNetworkError => I18n.Get("TrainingStartFailureEventFetchNetworkError"),
                TrainingStartFailureReason.EventFetchServiceError => I18n.Get("TrainingStartFailureEventFetchServiceError"),
                TrainingStartFailureReason.EventRegistrationsClosed => I18n.Get("TrainingStartFailureEventRegistrationsClosed"),
                TrainingStartFailureReason.EventNotEnterable => I18n.Get("TrainingStartFailureEventNotEnterable"),
                TrainingStartFailureReason.EventNotWatchable => I18n.Get("TrainingStartFailureEventNotWatchable"),
                TrainingStartFailureReason.EventOnlySmartTrainersAllowed => I18n.Get("TrainingStartFailureEventOnlySmartTrainersAllowed"),
                TrainingStartFailureReason.EventBikeToggleNetworkError => I18n.Get("TrainingStartFailureEventBikeToggleNetworkError"),
                TrainingStartFailureReason.EventBikeToggleServiceError => I18n.Get("TrainingStartFailureEventBikeToggleServiceError"),
                TrainingStartFailureReason.WorkoutFetchNetworkError => I18n.Get("TrainingStartFailureWorkoutFetchNetworkError"),
                TrainingStartFailureReason.WorkoutFetchServiceError => I18n.Get("TrainingStartFailureWorkoutFetchServiceError"),
                TrainingStartFailureReason.RouteFetchNetworkError => I18n.Get("TrainingStartFailureRouteFetchNetworkError"),
                TrainingStartFailureReason.RouteFetchServiceError => I18n.Get("TrainingStartFailureRouteFetchServiceError"),
                TrainingStartFailureReason.RouteConsistencyCheck => I18n.Get("TrainingStartFailureRouteConsistencyCheck"),
                TrainingStartFailureReason.RouteNotWatchable => I18n.Get("TrainingStartFailureRouteNotWatchable"),
                TrainingStartFailureReason.SubscriptionFetchNetworkError => I18n.Get("TrainingStartFailureSubscriptionFetchNetworkError"),
                TrainingStartFailureReason.SubscriptionFetchServiceError => I18n.Get("TrainingStartFailureSubscriptionFetchServiceError"),
                TrainingStartFailureReason.ARDataFetchNetworkError => I18n.Get("TrainingStartFailureARDataFetchNetworkError"),
                TrainingStartFailureReason.ARDataFetchServiceError => I18n.Get("TrainingStartFailureARDataFetchServiceError"),
                TrainingStartFailureReason.ARDataFetchGeneralError => I18n.Get("TrainingStartFailureARDataFetchGeneralError"),
                TrainingStartFailureReason.AvatarFetchNetworkError => I18n.Get("TrainingStartFailureAvatarFetchNetworkError"),
                TrainingStartFailureReason.AvatarFetchServiceError => I18n.Get("TrainingStartFailureAvatarFetchServiceError"),
                TrainingStartFailureReason.AvatarFetchGeneralError => I18n.Get("TrainingStartFailureAvatarFetchGeneralError"),
                TrainingStartFailureReason.TimeSynchronizationFailed => I18n.Get("TrainingStartFailureTimeSynchronizationFailed"),
                _ => I18n.Get("TrainingStartFailureUnknown")
            };
        }
    }
}
