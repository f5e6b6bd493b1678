/*
 * Creates request operations and runs them: one factory per HTTP verb (GET, POST, DELETE, PUT,
 * HEAD) turns a host and path into an IBffOperation, which is then set up through its With methods
 * and passed to an execute call.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	internal interface IClient
	{
		public IBffOperation CreateGetOperation(string host, string path, CancellationToken ct = default);

		public IBffOperation CreatePostOperation(string host, string path, CancellationToken ct = default);

		public IBffOperation CreateDeleteOperation(string host, string path, CancellationToken ct = default);
		
		public IBffOperation CreatePutOperation(string host, string path, CancellationToken ct = default);

		public IBffOperation CreateHeadOperation(string host, string path, CancellationToken ct = default);

		/// <summary>
		/// The four execute forms differ only in what they return: nothing, a T, a T with HTTP
		/// metadata, or the raw response message.
		/// </summary>
		public Task ExecuteAsync(IBffOperation operation);
		
		public Task<T> ExecuteAsync<T>(IBffOperation operation);

		public Task<ContractWithHttpMetadataWrapper<T>> ExecuteWithMetadataAsync<T>(IBffOperation operation);
		
		public Task<System.Net.Http.HttpResponseMessage> ExecuteRawAsync(IBffOperation operation);
	}
}
