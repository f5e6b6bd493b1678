/*
 * Decides whether the current device may be used and reports the device to the user service. Both
 * calls send a request body built from the platform's device id and machine name.
 * GetDeviceAllowedAsync asks the subscription client and keeps a positive answer in a field.
 * MandatoryDataInit runs the device-history upload during mandatory data loading and then marks
 * the data as ready. Failures in either call are logged as warnings and never reach the caller.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response.Subscription;
using NLog;
using Sydenor.Backend.PlatformSpecific;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.User.Subscription
{
    public class DeviceSubscriptionManager : IDeviceSubscriptionManager, IUserMandatoryDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly PlatformMethods platformMethods;
        private readonly IBffSubscriptionClient subscriptionClient;
        private readonly IBffUserClient userClient;
        private readonly OnlyOneTask<bool> deviceHistoryTask;
        
        
        /// <summary>
        /// Cache for GetDeviceAllowedAsync. Only a true value short-circuits later calls, so a
        /// false answer is requested again on every call.
        /// </summary>
        private bool isDeviceAllowed;
        
        public bool MandatoryDataReady { get; private set; }
        
        public DeviceSubscriptionManager(PlatformMethods platformMethods, 
                                         IBffUserClient userClient,
                                         IBffSubscriptionClient subscriptionClient)
        {
            this.platformMethods = platformMethods ?? throw new ArgumentNullException(nameof(platformMethods));
            this.subscriptionClient = subscriptionClient ?? throw new ArgumentNullException(nameof(subscriptionClient));
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
        }
        
        /// <summary>
        /// A null response, or any exception from the request, counts as allowed. The result is
        /// false only when the service explicitly reports the device as unavailable.
        /// </summary>
        public async Task<bool> GetDeviceAllowedAsync(CancellationToken cancellationToken = default)
        {
            if (isDeviceAllowed)
            {
                return isDeviceAllowed;
            }
            
            try
            {   
                var body = CreateDeviceAvailabilityRequestBody();
                
                DeviceAvailabilityContractData response = await subscriptionClient.GetDeviceAvailability(body, cancellationToken).ConfigureAwait(false);

                Log.Info("Check current deviceo [DeviceId: {DeviceId}, DeviceName: {DeviceName}, result: {IsAvailable}]", body.DeviceId, body.DeviceName, response?.IsAvailable);
                isDeviceAllowed = response?.IsAvailable ?? true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Could not get device availability, cause: {Message}", ex.Message);
                isDeviceAllowed = true;
            }
            
            return isDeviceAllowed;
        }

        /// <summary>
        /// Always ends with MandatoryDataReady set to true and returns true, because
        /// SendDeviceHistoryAsync catches its own errors.
        /// </summary>
        public async Task<bool> MandatoryDataInit(CancellationToken ct)
        {
            await SendDeviceHistoryAsync();
            MandatoryDataReady = true;
            return true;
        }

        /// <summary>
        /// Any failure is caught and logged, including one while reading the device id or machine
        /// name, so callers never see an exception.
        /// </summary>
        public async Task SendDeviceHistoryAsync()
        {
            try
            {
                var body = CreateDeviceAvailabilityRequestBody();
                
                await userClient.UpdateUserDeviceHistoryAsync(body);
                
                Log.Info("Update current device [DeviceId: {DeviceId}, DeviceName: {DeviceName}]", body.DeviceId, body.DeviceName);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to send user device history");
            }
        }
        
        private DeviceAvailabilityRequestBody CreateDeviceAvailabilityRequestBody()
        {
            return new DeviceAvailabilityRequestBody
            {
                DeviceId = platformMethods.DeviceId(),
                DeviceName = platformMethods.MachineName()
            };
        }
    }
}
