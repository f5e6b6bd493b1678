/*
 * Lazily creates one hidden GameObject that hosts coroutines for code that is not itself a
 * MonoBehaviour, and keeps it alive across scene loads.
 */
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    // Make this static so you can access it anywhere.
    private static CoroutineRunner instance;

    public static CoroutineRunner Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a runner
            // that was destroyed is rebuilt on the next access.
            if (instance == null)
            {
                GameObject runnerObject = new GameObject("CoroutineRunner");
                DontDestroyOnLoad(runnerObject);
                instance = runnerObject.AddComponent<CoroutineRunner>();
            }
            return instance;
        }
    }
}
