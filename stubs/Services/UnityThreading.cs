// Stand-in for the UnityThreadHelper asset (UnityThreadHelper, namespace UnityThreading): the
// Dispatcher runs work on the main loop's next frame (EngineHost.PostUpdate); the TaskDistributor
// runs work on the thread pool. The other stand-ins in stubs/Services use the Dispatcher for every
// callback that a service delivers "later" (ad results, remote config updates).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class UnityThreadHelper
{
    public static UnityThreading.Dispatcher Dispatcher { get; } = new UnityThreading.Dispatcher();
    public static UnityThreading.TaskDistributor TaskDistributor { get; } = new UnityThreading.TaskDistributor();
}

namespace UnityThreading
{
    /// <summary>
    /// Work that runs once, on the main loop or on a worker thread.
    /// </summary>
    public class Task
    {
        private readonly Action action;

        protected Task()
        {
        }

        public Task(Action action)
        {
            this.action = action;
        }

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        internal virtual void Run()
        {
            action();
        }
    }

    public class Task<T> : Task
    {
        private readonly Func<T> function;

        public Task(Func<T> function)
        {
            this.function = function;
        }

        public T Result { get; private set; }

        internal override void Run()
        {
            Result = function();
        }
    }

    /// <summary>
    /// Queues work from any thread and runs it on the main loop's next frame (EngineHost.PostUpdate),
    /// in order. Work dispatched while the queue runs waits for the frame after. EngineHost.Reset
    /// drops the queue.
    /// </summary>
    public class Dispatcher
    {
        private readonly List<Task> queue = new List<Task>();

        internal Dispatcher()
        {
            EngineHost.PostUpdate += RunQueued;
            EngineHost.OnReset += () => { lock (queue) queue.Clear(); };
        }

        public Task Dispatch(Action action)
        {
            Task task = Task.Create(action);
            lock (queue) queue.Add(task);
            return task;
        }

        private void RunQueued()
        {
            Task[] due;
            lock (queue)
            {
                due = queue.ToArray();
                queue.Clear();
            }

            foreach (Task task in due)
            {
                // The work is game code (callbacks): its exception is collected as the engine
                // does for scripts, and the rest of the queue still runs.
                try
                {
                    task.Run();
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }
    }

    /// <summary>
    /// Runs work on the thread pool.
    /// </summary>
    public class TaskDistributor
    {
        public Task Dispatch(Action action)
        {
            return Start(Task.Create(action));
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            return Start(new Task<T>(function));
        }

        private static TTask Start<TTask>(TTask task) where TTask : Task
        {
            ThreadPool.QueueUserWorkItem(_ => task.Run());
            return task;
        }
    }

    /// <summary>
    /// A channel between threads; the game only derives UnityThreading.Channel from it and never
    /// uses one.
    /// </summary>
    public class Channel<T>
    {
    }
}
