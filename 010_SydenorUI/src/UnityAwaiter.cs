/*
 * Gives async code a Task that completes at the end of a Unity frame. The coroutine start is
 * queued onto the main thread, and the coroutine resolves the task after WaitForEndOfFrame. The
 * queue runs only from a UnityMainThreadDispatcher's Update, so without an active dispatcher the
 * task never completes.
 */
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

public static class UnityAwaiter
{
    public static Task WaitForEndOfFrame()
    {
        var tcs = new TaskCompletionSource<bool>();

        UnityMainThreadDispatcher.RunOnMainThread(() => {
            CoroutineRunner.Instance.StartCoroutine(WaitFrame(tcs));
        });

        return tcs.Task;
    }

    private static IEnumerator WaitFrame(TaskCompletionSource<bool> tcs)
    {
        yield return new WaitForEndOfFrame();
        tcs.SetResult(true); // Continue the async method
    }
}
