/*
 * Pairs a payload of any type T with its HTTP response metadata.
 */
namespace SoldeTia.Bff.Model.Response
{
    public class ContractWithHttpMetadataWrapper<T>
    {
        public T Data { get; set; }

        public HttpOperationResponseMetadata ResponseMetadata { get; set; }

    }
}
