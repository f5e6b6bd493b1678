/*
 * Asks the BFF for the newest firmware of a device. GetLatestFirmware builds a GET to the firmware
 * endpoint on the configured host, adds product, serial and version query values, and lets the
 * injected IClient send it and deserialize the reply.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response.Zwift;

namespace SoldeTia.Bff.Client.Common
{
    public class BffZwiftClient : IBffZwiftClient
    {
        private const string FirmwareLatestEndpoint = "zwift/firmware/latest";
        private const string ProductParamName = "product";
        private const string DeviceSerialParamName = "deviceSerial";
        private const string CurrentVersionParamName = "currentVersion";
        private const string HardwareVersionParamName = "hardwareVersion";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffZwiftClient(IClient client, BffClientOptions options)
        {
            this.client = client;
            this.options = options;
        }

        public async Task<ZwiftFirmwareUpdateContractData> GetLatestFirmware(string product, string deviceSerial, string currentVersion = null, string hardwareVersion = null, CancellationToken ct = default)
        {
            // currentVersion and hardwareVersion default to null and are still passed to
            // WithQuery, which decides how a null value is encoded; the cancellation token is
            // attached when the operation is created.
            IBffOperation operation = client.CreateGetOperation(this.options.BffUrlHost, FirmwareLatestEndpoint, ct)
                .WithQuery(ProductParamName, product)
                .WithQuery(DeviceSerialParamName, deviceSerial)
                .WithQuery(CurrentVersionParamName, currentVersion)
                .WithQuery(HardwareVersionParamName, hardwareVersion);

            return await client.ExecuteAsync<ZwiftFirmwareUpdateContractData>(operation);
        }
    }
}
