// Stand-in for WclBleThread (the Windows Bluetooth LE library, a device library): a worker thread
// that sets itself up, runs the actions queued to it in order, and cleans up when stopped. A fault
// in an action is written to the error output and the worker goes on; a fault in the set-up ends
// the worker.
using System;
using System.Collections.Generic;
using System.Threading;

public abstract class WclBleThread
{
    private readonly Queue<Action> actions = new Queue<Action>();
    private readonly object locker = new object();
    private Thread thread;
    private volatile bool running;
    private volatile bool stopping;

    // Whether the worker thread runs (it may be stopping).
    public bool IsRunning => running;

    // Whether the worker has been asked to stop and is winding down.
    public bool IsTerminating => running && stopping;

    // Whether the worker takes new actions: it runs and is not stopping.
    public bool CanLoadWork => running && !stopping;

    protected abstract void SetUpWorkerThread();

    protected abstract void CleanUpWorkerThread();

    public bool Start()
    {
        lock (locker)
        {
            if (running)
                return false;
            running = true;
            stopping = false;
            thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
        }

        thread.Start();
        return true;
    }

    // Asks the worker to stop; from another thread, waits until it has cleaned up.
    public void Stop()
    {
        Thread worker;
        lock (locker)
        {
            if (!running || stopping)
                return;
            stopping = true;
            worker = thread;
            Monitor.PulseAll(locker);
        }

        if (worker != Thread.CurrentThread)
            worker.Join();
    }

    protected bool EnqueueAction(Action action)
    {
        lock (locker)
        {
            if (!CanLoadWork)
                return false;
            actions.Enqueue(action);
            Monitor.PulseAll(locker);
            return true;
        }
    }

    protected void ClearActionQueue()
    {
        lock (locker)
        {
            actions.Clear();
        }
    }

    // The stand-in calls the library's callbacks directly, so none is ever left pending.
    protected void ProcessPendingAPCMessages()
    {
    }

    private void Run()
    {
        try
        {
            try
            {
                SetUpWorkerThread();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{GetType().Name} worker set-up failed: {e}");
                return;
            }

            while (true)
            {
                Action action;
                lock (locker)
                {
                    while (actions.Count == 0 && !stopping)
                        Monitor.Wait(locker);
                    if (stopping)
                        break;
                    action = actions.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"{GetType().Name} worker action failed: {e}");
                }
            }

            CleanUpWorkerThread();
        }
        finally
        {
            lock (locker)
            {
                actions.Clear();
                running = false;
            }
        }
    }
}
