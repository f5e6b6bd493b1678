/*
 * Adds automatic reconnection to WftnpClient. When the TCP status drops to Disconnected from an
 * established or closing connection, a retry loop runs. Each pass waits for the controller's
 * delay, then calls ReconnectAsync. The loop stops at the first success or when the controller
 * offers no more attempts. If no attempt succeeds, the client is marked unavailable.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using NLog;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.Tcp;
using Sydenor.Backend.Network.Tcp.Model;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
    public class RetryWftnpClient : WftnpClient
    {
        #region Members
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private static readonly RetrySetup RetrySetup = new RetrySetup(RetryType.Linear, TimeSpan.FromSeconds(3.0), 5U);

        private readonly IRetryPolicy retryPolicy;
        private readonly OnlyOneTask<bool> reconnectTask;
        #endregion

        #region Constructors
        public RetryWftnpClient(ITcpClient client, IRetryPolicyFactory retryPolicyFactory, IClock clock) : base(client, clock)
        {
            // A null factory and a factory returning null both end in ArgumentNullException, after
            // the base constructor has already run.
            var retryPolicy = retryPolicyFactory?.GetRetryPolicy(RetrySetup);
            if (retryPolicy == null) throw new ArgumentNullException(nameof(retryPolicyFactory));

            this.retryPolicy = retryPolicy;
            reconnectTask = new OnlyOneTask<bool>(ReconnectionProcessInternal);
        }
        #endregion

        #region Overrides
        protected override void ClientOnStatusChanged(object sender, TcpClientStatusEventArgs e)
        {
            base.ClientOnStatusChanged(sender, e);

            if (e.StatusChange.Status == TcpClientConnectionStatusType.Disconnected)
            {
                var oldStatus = e.StatusChange.OldStatus;

                // Only Disconnected reached from Connected or Disconnecting starts a reconnect;
                // Connecting to Disconnected, a failed first connect, does not.
                if (oldStatus == TcpClientConnectionStatusType.Connected || oldStatus == TcpClientConnectionStatusType.Disconnecting)
                {
                    reconnectTask.GetOrInvokeAsync().AsyncCall();
                }
            }
        }
        #endregion

        #region Private methods
        private async Task<bool> ReconnectionProcessInternal()
        {
            Log.Debug("Reconnection process started");

            var canConnect = false;

            try
            {
                using (var retryController = retryPolicy.GetRetryController())
                {
                    while (!canConnect && retryController.NextAttempt(out var nextAttempt))
                    {
                        // The wait comes before every attempt, the first included.
                        await Task.Delay(nextAttempt).ConfigureAwait(false);

                        try
                        {
                            await ReconnectAsync();

                            canConnect = true;

                            Log.Debug("Reconnection process finished");
                        }
                        catch (Exception e)
                        {
                            // A failed attempt is only logged and the loop moves on to the next
                            // one.
                            Log.Warn(e, "Reconnection failed [Attempt: {Attempt}]", retryController.CurrentAttempt);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Reconnection process failed");
            }

            // This is reached after success, after the attempts run out, or after an outer
            // failure; only the last two mark the client unavailable.
            if (!canConnect)
            {
                SetUnavailableStatus();
            }

            return canConnect;
        }
        #endregion
    }
}
