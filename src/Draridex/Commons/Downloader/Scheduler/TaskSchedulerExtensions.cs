using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Helpers that run scheduler tasks synchronously, blocking the caller until the tasks complete
    /// or the timeout elapses.
    /// </summary>
    public static class TaskSchedulerExtensions
    {
        /// <summary>
        /// Blocks until the task's completion callback fires, whether it reports success or not,
        /// then returns its result. Throws TimeoutException after removing the task if it does not
        /// finish within the timeout.
        /// </summary>
        public static TResult Execute<TEnvironmentContext, TTask, TResultableTask, TResult>(this ITaskScheduler<TEnvironmentContext, TTask> scheduler,
                                                                                            TResultableTask task,
                                                                                            TimeSpan timeout)
            where TEnvironmentContext : IEnvironmentContext
            where TTask : ITask<TEnvironmentContext>
            where TResultableTask : TTask, IResultable<TResult>
        {
            // Created before registration so a callback that fires immediately still finds an
            // event to set.
            var synchronizer = new ManualResetEvent(false);
            Action<TResultableTask, bool> onComplete = (x, success) => synchronizer.Set();

            try
            {
                scheduler.Register(task, onComplete);
                // The success flag passed to onComplete is ignored, so a failed task still reaches
                // GetResult here.
                if (synchronizer.WaitOne(timeout))
                    return task.GetResult();

                // Removing the task before throwing keeps it from running later with no waiter for
                // its result.
                scheduler.RemoveTask(task);
                throw new TimeoutException();
            }
            catch (ThreadAbortException)
            {
                // On thread abort the task is removed so it does not run after its caller is gone;
                // the abort is then rethrown.
                scheduler.RemoveTask(task);
                throw;
            }
            finally
            {
                // Runs on every path, so a callback that fires after a timeout or abort sets an
                // event that is already closed.
                synchronizer.Close();
            }
        }


        /// <summary>
        /// Batch form: each task gets its own event, and the timeout applies per wait, so the total
        /// wait can exceed it. For example, three tasks that each finish 0.9 of the timeout after
        /// the previous one all succeed.
        /// </summary>
        public static TResult[] Execute<TEnvironmentContext, TTask, TResultableTask, TResult>(this ITaskScheduler<TEnvironmentContext, TTask> scheduler,
                                                                                              TResultableTask[] tasks,
                                                                                              TimeSpan timeout)
            where TEnvironmentContext : IEnvironmentContext
            where TTask : ITask<TEnvironmentContext>
            where TResultableTask : TTask, IResultable<TResult>
        {
            // Keyed by task, so a duplicate task in the array makes Add throw before the remaining
            // tasks are registered.
            var synchronizers = new Dictionary<TTask, ManualResetEvent>();

            // The lookup runs on the completing thread and takes the same lock as the adds below.
            Action<TResultableTask, bool> onComplete = (x, success) => { lock (synchronizers) synchronizers[x].Set(); };
            try
            {
                foreach (var item in tasks)
                {
                    lock (synchronizers) synchronizers.Add(item, new ManualResetEvent(false));
                    scheduler.Register(item, onComplete);
                }

                bool isTimedOut = false;
                // After the first wait that times out, no further waits happen and every remaining
                // task is removed. Tasks already waited on are also left to the scheduler.
                foreach (var item in synchronizers)
                {
                    if (!isTimedOut && !item.Value.WaitOne(timeout))
                    {
                        isTimedOut = true;
                    }

                    if (isTimedOut)
                    {
                        scheduler.RemoveTask(item.Key);
                    }
                }

                if (isTimedOut)
                    throw new TimeoutException();

                // Results are read in the order of the input array.
                return tasks.Select(x => x.GetResult()).ToArray();
            }
            catch (ThreadAbortException)
            {
                // Every task is removed on abort, including ones that were never registered or
                // have already finished.
                foreach (var item in tasks.OfType<TTask>().ToArray())
                {
                    scheduler.RemoveTask(item);
                }
                throw;
            }
            finally
            {
                foreach (var item in synchronizers.Values)
                {
                    item.Close();
                }
            }
        }
    }
}
