/*
 * Asks for the latest firmware for a product and device serial; current and hardware versions are
 * optional.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response.Zwift;

namespace SoldeTia.Bff.Client
{
	public interface IBffZwiftClient
	{
		Task<ZwiftFirmwareUpdateContractData> GetLatestFirmware(
			string product,
			string deviceSerial,
			string currentVersion = null,
			string hardwareVersion = null,
			CancellationToken ct = default);
	}
}
