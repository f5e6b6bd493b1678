/*
 * Adds retries to every read and write of the basic TCP client. A retry policy built once from a
 * fixed linear setup gives each call a fresh controller. The controller decides whether another
 * attempt is allowed and supplies the wait before it. Cancellation and lost-connection exceptions
 * end the call at once. Any other failure is logged and retried after that wait only while the
 * client still reports a connection, and is rethrown otherwise. If the controller runs out of
 * attempts, the last failure is replaced by an InvalidOperationException.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.Tcp.Basic;
using Sydenor.Backend.Network.Tcp.Model;
using PeldaRia.Logging;

namespace Sydenor.Backend.Network.Tcp.Retry
{
    public class RetryTcpClient : BasicTcpClient
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Shared by all instances, so every client uses the same retry schedule.
        /// </summary>
        private static readonly RetrySetup RetrySetup = new RetrySetup(RetryType.Linear, TimeSpan.FromSeconds(1), 2);

        private readonly IRetryPolicy retryPolicy;

        public RetryTcpClient(IRetryPolicyFactory retryPolicyFactory)
        {
            // Throws ArgumentNullException both for a null factory and for a factory that returns
            // no policy.
            retryPolicy = retryPolicyFactory?.GetRetryPolicy(RetrySetup) ?? throw new ArgumentNullException(nameof(retryPolicyFactory));
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default)
        {
            // The token goes to both the base call and the retry loop, so cancellation stops an
            // attempt, the check before it, or the wait between attempts.
            return ExecuteWithRetryAsync(async () =>
            {
                return await base.ReadAsync(buffer, offset, count, ct);
            }, ct);
        }

        public override Task<int> WriteAsync(byte[] data, int offset, int count, CancellationToken ct = default)
        {
            return ExecuteWithRetryAsync(async () =>
            {
                return await base.WriteAsync(data, offset, count, ct);
            }, ct);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Synchronous reads and writes retry too, but block the calling thread during each
            // wait.
            return ExecuteWithRetry(() =>
            {
                return base.Read(buffer, offset, count);
            });
        }

        public override int Write(byte[] data, int offset, int count)
        {
            return ExecuteWithRetry(() =>
            {
                return base.Write(data, offset, count);
            });
        }

        private T ExecuteWithRetry<T>(Func<T> action)
        {
            // A new controller per call means attempt limits never carry over between operations;
            // the using block disposes it however the call ends.
            using (IRetryController retryController = retryPolicy.GetRetryController())
            {
                // Counts attempts only for the log messages.
                int attempt = 0;
                while (retryController.NextAttempt(out TimeSpan nextRetryAttemptDelay))
                {
                    try
                    {
                        attempt++;
                        
                        return action.Invoke();
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (TcpClientLostConnectionException e)
                    {
                        //no need retry
                        Log.Warn(e, "Retry operation was not successful [Attempt: {Attempt}]", attempt);
                        throw;
                    }
                    catch (Exception exception)
                    {
                        Log.Warn(exception, "Retry operation was not successful [Attempt: {Attempt}]", attempt);

                        // Waiting cannot help a failure while disconnected, so the original
                        // exception is rethrown unchanged.
                        if (IsConnected)
                        {
                            Thread.Sleep(nextRetryAttemptDelay);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                //theoretically it can not be reachable because it can not be connected after limit retry and timeout exception will be thrown
                throw new InvalidOperationException("Maximum retry attempts exceeded");
            }
        }

        private async Task<T> ExecuteWithRetryAsync<T>(Func<Task<T>> action, CancellationToken ct)
        {
            // Disposed in the finally block, the async counterpart of the using block in
            // ExecuteWithRetry.
            IRetryController retryController = retryPolicy.GetRetryController();
            try
            {
                int attempt = 0;
                while (retryController.NextAttempt(out TimeSpan nextRetryAttemptDelay))
                {
                    try
                    {
                        attempt++;
                        // Checked before each attempt, so a token cancelled during the previous
                        // wait or attempt stops the loop here.
                        ct.ThrowIfCancellationRequested();
                        
                        // Awaited inside the try, so faults of the returned task are caught and
                        // retried like synchronous ones.
                        return await action.Invoke();
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (TcpClientLostConnectionException e)
                    {
                        //no need retry
                        Log.Warn(e, "Retry operation was not successful [Attempt: {Attempt}]", attempt);
                        throw;
                    }
                    catch (Exception exception)
                    {
                        Log.Warn(exception, "Retry operation was not successful [Attempt: {Attempt}]", attempt);

                        if (IsConnected)
                        {
                            // A cancellation during this wait throws out of the catch block and
                            // ends the call. ConfigureAwait(false) lets the next attempt continue
                            // without the captured context.
                            await Task.Delay(nextRetryAttemptDelay, ct).ConfigureAwait(false);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }

                //theoretically it can not be reachable because it can not be connected after limit retry and timeout exception will be thrown
                throw new InvalidOperationException("Maximum retry attempts exceeded");
            }
            finally
            {
                retryController?.Dispose();
            }
        }
    }
}
