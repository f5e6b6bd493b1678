/*
 * Relays authentication challenges from BLE devices to a backend service and writes the service's
 * answer back to the same device. Handle checks each ZwiftAuthChallengeReceivedMessage, cancels
 * any challenge still running, and starts HandleAuthChallengeAsync without waiting for it. That
 * method sends DeviceAuthChallengeOperation, then hands a non-empty reply to
 * WriteResponseToDeviceWithRetryAsync. That method tries up to three BLE writes through
 * SendCommandAsync, which turns the command's status callback into a Task<bool>. A single
 * CancellationTokenSource is shared across these steps, and it is replaced per challenge and
 * cancelled on dispose.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Commands;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Device.RemoteAuth
{
    public class DeviceRemoteAuthManager : EventAggregatorSubscriber, IDeviceRemoteAuthManager, IHandle<ZwiftAuthChallengeReceivedMessage>
    {
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        /// <summary>
        /// Counts total attempts, not extra retries: the loop runs attempt 1, 2 and 3.
        /// </summary>
        private const int MaxBleWriteRetries = 3;
        private static readonly TimeSpan WriteRetryDelayInMilliseconds = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan BleWriteCommandTimeoutInSeconds = TimeSpan.FromSeconds(5);

        private readonly MainDeviceAdapter deviceAdapter;
        private readonly IHttpRequestManager httpRequestManager;
        /// <summary>
        /// Belongs only to the newest challenge; replacing it cancels the older run, and all async
        /// steps of a run observe its token.
        /// </summary>
        private CancellationTokenSource authChallengeCts;

        public DeviceRemoteAuthManager(MainDeviceAdapter deviceAdapter,
                                     IHttpRequestManager httpRequestManager, IEventAggregator messenger = null) : base(messenger, true)
        {
            this.deviceAdapter = deviceAdapter ?? throw new System.ArgumentNullException(nameof(deviceAdapter));
            this.httpRequestManager = httpRequestManager ?? throw new System.ArgumentNullException(nameof(httpRequestManager));
        }

        void IHandle<ZwiftAuthChallengeReceivedMessage>.Handle(ZwiftAuthChallengeReceivedMessage message)
        {
            // Each check drops the message with a warning instead of throwing, because this runs
            // on the event aggregator's delivery path.
            if (message == null)
            {
                Log.Warn("Received null auth challenge message");
                return;
            }

            if (message.Payload == null || message.Payload.Length == 0)
            {
                Log.Warn("Received auth challenge message with empty challenge data");
                return;
            }

            if (message.ServiceInfo?.Peripheral == null || string.IsNullOrEmpty(message.ServiceInfo.Peripheral.Address))
            {
                Log.Warn("Received auth challenge message with missing peripheral information");
                return;
            }

            // Cancel comes before Dispose so the superseded run sees its token cancelled and ends
            // in the OperationCanceledException branch.
            authChallengeCts?.Cancel();
            authChallengeCts?.Dispose();
            authChallengeCts = new CancellationTokenSource();
            // Not awaited, so Handle returns at once; all failures are caught and logged inside
            // HandleAuthChallengeAsync.
            HandleAuthChallengeAsync(message, authChallengeCts.Token).AsyncCall();
        }

        private async Task HandleAuthChallengeAsync(ZwiftAuthChallengeReceivedMessage message, CancellationToken cancellationToken)
        {
            try
            {
                Log.Info("Processing auth challenge for device type: {DeviceType}, address: {Address}", message.DeviceType, message.ServiceInfo.Peripheral.Address);

                DeviceAuthChallengeOperation operation = new DeviceAuthChallengeOperation(message.Payload, cancellationToken);
                byte[] responseData = await operation.SendAsync(httpRequestManager, QueueId.ServiceRequests);

                // The HTTP call may finish after a newer challenge arrived; this check stops a
                // stale reply from being written to the device.
                cancellationToken.ThrowIfCancellationRequested();

                // An empty reply means the service had nothing to send, so no BLE write is
                // attempted.
                if (responseData.Length == 0)
                {
                    Log.Debug("Received empty auth response from API for device type: {DeviceType}, address: {Address}", message.DeviceType, message.ServiceInfo.Peripheral.Address);
                    return;
                }

                Log.Debug("Received auth response from API for device type: {DeviceType}, address: {Address}, response data length: {DataLength}",
                          message.DeviceType, message.ServiceInfo.Peripheral.Address, responseData.Length);

                await WriteResponseToDeviceWithRetryAsync(message.ServiceInfo.Peripheral.Address, responseData, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                // Reached when a newer challenge or disposal cancels the token, including
                // cancellation thrown from the HTTP call or from Task.Delay between write
                // attempts.
                Log.Warn("Auth challenge processing was cancelled for device type: {DeviceType} (superseded by new challenge)", message?.DeviceType);
            }
            catch (Exception e)
            {
                // Any other failure ends this challenge with a log entry; nothing is rethrown to
                // the fire-and-forget caller.
                Log.Error(e, "Failed to process auth challenge for device type: {DeviceType}", message?.DeviceType);
            }
        }

        /// <summary>
        /// Stops a challenge that is still running and clears the field, so Handle is the only
        /// place that creates a new source.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            base.DoDisposeManaged();
            if (authChallengeCts == null)
            {
                return;
            }

            authChallengeCts?.Cancel();
            authChallengeCts?.Dispose();
            authChallengeCts = null;
        }

        /// <summary>
        /// Worst case: three attempts that each hit the 5 s timeout plus two 100 ms pauses, which
        /// is about 15.2 s before giving up. After the third failure it logs an error and returns
        /// normally without throwing.
        /// </summary>
        private async Task WriteResponseToDeviceWithRetryAsync(string deviceAddress, byte[] responseData, CancellationToken cancellationToken)
        {
            const int maxRetries = MaxBleWriteRetries;
            int attempt = 1;

            while (attempt <= maxRetries)
            {
                // Stops before a new attempt once the challenge is superseded, so no further write
                // reaches the device.
                cancellationToken.ThrowIfCancellationRequested();

                bool success;
                // Each attempt gets its own 5 s timeout, linked to the challenge token so either
                // one can cancel the pending write.
                using (CancellationTokenSource timeoutCts = new CancellationTokenSource(BleWriteCommandTimeoutInSeconds))
                using (CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token))
                {
                    try
                    {
                        success = await SendCommandAsync(deviceAddress, responseData, linkedCts);
                    }
                    catch (TaskCanceledException)
                    {
                        // Cancellation of the outer token also lands here as a plain failure; the
                        // following Task.Delay or the next ThrowIfCancellationRequested then ends
                        // the loop, and after the last attempt the loop simply exits.
                        Log.Warn("SendCommand timed out after {Timeout} for device {Address}", BleWriteCommandTimeoutInSeconds, deviceAddress);
                        success = false;
                    }
                }

                if (success)
                {
                    return;
                }

                if (attempt < maxRetries)
                {
                    Log.Warn("Auth response command failed for device {Address}, attempt {Attempt}/{MaxRetries}. Retrying...",
                        deviceAddress, attempt, maxRetries);

                    // Waiting with the challenge token means a superseded challenge stops during
                    // the pause instead of retrying.
                    await Task.Delay(WriteRetryDelayInMilliseconds, cancellationToken);
                }
                else
                {
                    Log.Error("Auth response command failed for device {Address} after {MaxRetries} attempts", deviceAddress, maxRetries);
                }

                attempt++;
            }
        }

        /// <summary>
        /// Bridges the callback-based SendCommand to a Task&lt;bool&gt;: true when the device
        /// reports success, false on a failed status, a missing device or a refused send. The task
        /// is cancelled when the linked token fires, which the caller sees as
        /// TaskCanceledException.
        /// </summary>
        private Task<bool> SendCommandAsync(string deviceAddress, byte[] responseData, CancellationTokenSource cts)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            // Looks up the device by address on every attempt, so a device that reconnects between
            // attempts is picked up again; if none matches, this attempt fails and the caller
            // retries.
            BleDevice device = deviceAdapter.GetDevices().OfType<BleDevice>()
                .FirstOrDefault(d => d.Address == deviceAddress);

            if (device == null)
            {
                Log.Warn("Cannot write auth response: BLE device not found for address {Address}", deviceAddress);
                return Task.FromResult(false);
            }

            // TrySet* is used throughout so that whichever of cancellation or the status callback
            // comes first wins, and the later one is ignored.
            cts.Token.Register(() => tcs.TrySetCanceled());

            Command writeAuthResponseCommand = CommandFactory.SetAuthChallengeResponse(responseData, status =>
            {
                if (status.IsSuccess)
                {
                    Log.Info("Auth response written successfully to device {Address}", deviceAddress);
                    tcs.TrySetResult(true);
                }
                else
                {
                    Log.Warn("Auth response command failed for device {Address}. ResponseCode: {Code}", deviceAddress, status.ResponseCode);
                    tcs.TrySetResult(false);
                }
            });

            // A refused send never calls the callback, so it returns false at once instead of
            // waiting for the timeout.
            if (!device.SendCommand(writeAuthResponseCommand))
            {
                Log.Warn("SendCommand returned false for device {Address}", deviceAddress);
                return Task.FromResult(false);
            }

            return tcs.Task;
        }
    }
}
