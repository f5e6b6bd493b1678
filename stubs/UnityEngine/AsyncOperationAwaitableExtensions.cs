// Stand-in for UnityEngine.AsyncOperationAwaitableExtensions (the engine): lets an AsyncOperation be
// awaited.
namespace UnityEngine
{
    public static class AsyncOperationAwaitableExtensions
    {
        public static Awaitable.Awaiter GetAwaiter(this AsyncOperation op) => Awaitable.FromAsyncOperation(op).GetAwaiter();
    }
}
