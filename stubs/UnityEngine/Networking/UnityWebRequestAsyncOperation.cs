// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (the engine): the operation of a
// sent request, done when the response has arrived.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }
    }
}
