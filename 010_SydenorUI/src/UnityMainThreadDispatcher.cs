/*
 * Lets any thread queue actions on one static queue, and the main thread drains that queue in
 * Update. Actions run while the lock is held, so other threads block for the whole drain. An
 * action that throws stops the drain, and the remaining actions wait for the next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static readonly Queue<Action> _executionQueue = new Queue<Action>();

    public static void RunOnMainThread( Action action)
    {
        lock (_executionQueue)
        {
            _executionQueue.Enqueue(action);
        }
    }

    void Update()
    {
        lock (_executionQueue)
        {
            // Monitor locks are re-entrant, so an action that queues another one from the main
            // thread has it run in this same drain.
            while (_executionQueue.Count > 0)
            {
                var action = _executionQueue.Dequeue();
                action();
            }
        }
    }
}
