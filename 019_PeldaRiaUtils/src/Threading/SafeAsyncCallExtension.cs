/*
 * Fire-and-forget helpers: AsyncCall attaches a continuation to the task and returns at once. When
 * the task ends, CheckFailedContinueAction logs its status and elapsed time at debug level. It
 * then runs the success callback, or, for a faulted task, the supplied or the default failure
 * callback. A caller id built from the compiler-supplied file path and member name tags the log
 * lines and failure callbacks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;

namespace PeldaRia.Utils.Threading
{
    public static class SafeAsyncCallExtension
    {
        private const string DefaultCallerId = "None";
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Checked separately at start and at finish, so if debug logging turns on in between, the
        /// logged time is measured from zero.
        /// </summary>
        private static bool DetailLogs => Log.IsDebugEnabled;

        public static void AsyncCall(
            this Task task,
            Action<Exception, string> failedCallback = null,
            Action successCallback = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "")
        {
            // The clock is read only when debug logging is on.
            var start = DetailLogs ? Clock.ClockInstance.Now : TimeSpan.Zero;
            var callerId = GetCallerId(memberName, sourceFilePath);
            task.ContinueWith(_ =>
            {
                if (CheckFailedContinueAction(task, start, callerId, failedCallback))
                {
                    successCallback?.Invoke();
                }
            }).ConfigureAwait(false);
        }
        
        public static void AsyncCall<T>(
            this Task<T> task, 
            Action<Exception, string> failedCallback = null,
            Action<T> successCallback = null,
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "")
        {
            var start = DetailLogs ? Clock.ClockInstance.Now : TimeSpan.Zero;
            var callerId = GetCallerId(memberName, sourceFilePath);
            task.ContinueWith(resultedTask =>
            {
                if (CheckFailedContinueAction(task, start, callerId, failedCallback))
                {
                    // Result is read only after CheckFailedContinueAction has confirmed the task
                    // neither faulted nor was canceled, so it returns without throwing.
                    successCallback?.Invoke(resultedTask.Result);
                }
            }).ConfigureAwait(false);
        }

        private static bool CheckFailedContinueAction(Task task, TimeSpan started, string callerId, Action<Exception, string> failedCallback = null)
        {
            if (DetailLogs)
            {
                var elapsed = Clock.ClockInstance.Now - started;
                Log.Debug(
                    "Safe-Async called task finished [Task: {CallerId}, Thread: {ThreadId}, Status: {Status}, Time: {Time}]",
                    callerId,
                    Thread.CurrentThread.ManagedThreadId,
                    task.Status,
                    elapsed);
            }

            // A canceled task invokes neither callback; a faulted one passes task.Exception, an
            // AggregateException, to the failure callback.
            if (!task.IsCanceled && !task.IsFaulted)
            {
                return true;
            }

            if (task.IsFaulted)
            {
                if (failedCallback == null)
                {
                    DefaultFailedCallback(task.Exception, callerId);
                }
                else
                {
                    failedCallback(task.Exception, callerId);
                }
            }

            return false;
        }

        /// <summary>
        /// Path /src/App/Loader.cs with member Start gives "Loader.cs.Start"; empty parts become
        /// None, and any exception from Path.GetFileName falls back to None.
        /// </summary>
        private static string GetCallerId(string callerName, string callerClassFileName)
        {
            try
            {
                return
                    (string.IsNullOrEmpty(callerClassFileName) ? DefaultCallerId : System.IO.Path.GetFileName(callerClassFileName)) +
                    "." +
                    (string.IsNullOrEmpty(callerName) ? DefaultCallerId : callerName);
            }
            catch (Exception)
            {
                return DefaultCallerId;
            }
        }

        private static void DefaultFailedCallback(Exception ex, string callerId)
        {
            if (ex != null)
            {
                // Each inner exception is logged as its own warning, so none stays hidden inside
                // the wrapper.
                if (ex is AggregateException aggregateException)
                {
                    foreach (var err in aggregateException.InnerExceptions)
                    {
                        Log.Warn(err, $"Async method: {{CallerId}} failed, cause: {{Message}}", callerId, err);
                    }
                }
                else
                {
                    Log.Warn(ex, $"Async method: {{CallerId}} failed, cause: {{Message}}", callerId, ex);
                }
            }
        }
    }
}
