/*
 * Sends one built request operation and returns the raw HTTP response.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client
{
	public interface IBffOperationExecutor
	{
		Task<HttpResponseMessage> ExecuteBffOperationAsync(IBffOperation operation);
	}
}
