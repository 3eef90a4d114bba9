/*
 * Starts worker threads and hands Actions back to the main thread. RunThread starts and records a
 * thread, RunOnMain queues an Action, and Update runs the queue each frame. All shared state is
 * static and locked on the instance set in Awake, so no call works before Awake. Pausing or
 * destroying interrupts and forgets every recorded thread.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections.Generic;

public class ThreadHandler : MonoBehaviour
{
    private static Queue<Action> mQueuedMethods;
    private static List<Thread> mActiveThreads;
    private static ThreadHandler mInstance;

    public static Thread RunThread(ThreadStart method)
    {
        lock(mInstance)
        {
            Thread thread = new Thread(method);
            thread.Start();
            mActiveThreads.Add(thread);
            return thread;
        }
    }

    public static void RunOnMain(Action method)
    {
        lock (mInstance)
        {
            mQueuedMethods.Enqueue(method);
            // Stops tracking the calling thread, so it is no longer interrupted on pause.
            mActiveThreads.Remove(Thread.CurrentThread);
        }
    }

    public static void Sleep(int millisecondsTimeout)
    {
        Thread.Sleep(millisecondsTimeout);
    }

    void Awake()
    {
        mInstance = this;
        mQueuedMethods = new Queue<Action>();
        mActiveThreads = new List<Thread>();
    }

    void OnApplicationPause(bool pausing)
    {
        if (pausing == true)
        {
            OnDestroy();
        }
    }

    void OnDestroy()
    {
        lock (mInstance)
        {
            foreach (Thread thread in mActiveThreads)
            {
                thread.Interrupt();
            }
            mActiveThreads.Clear();
        }
    }

    void Update()
    {
        lock(mInstance)
        {
            while (mQueuedMethods.Count > 0)
            {
                // Actions run while the lock is held, so RunOnMain calls from workers wait until
                // the whole queue has run.
                mQueuedMethods.Dequeue().Invoke();
            }
        }
    }
}
