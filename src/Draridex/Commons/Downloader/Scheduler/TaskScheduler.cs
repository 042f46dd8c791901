/*
 * Schedules registered tasks onto a TaskExecutor and reports how each one ends through events and
 * optional completion callbacks. Tasks are kept in a TaskRepository. ExecuteNextTasks repeatedly
 * asks GetNextTasksToExecute for startable tasks, skipping working and postponed ones, and hands
 * each to the executor with this instance as its ITaskSchedulerContext. A running task reports
 * back through Complete, Cancel, Postpone or RemoveFamily. When the executor raises Changed,
 * OnExecutorChanged turns each finished task's result into an event and a callback call; it,
 * ExecuteNextTasks and RemoveTasks all lock on the instance, so they never interleave.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#endregion

namespace Draridex.Commons.Downloader.Scheduler
{
    internal sealed class TaskScheduler<TEnvironmentContext, TTask> : ITaskScheduler<TEnvironmentContext, TTask>, ITaskSchedulerInfo, ITaskSchedulerContext
        where TEnvironmentContext : IEnvironmentContext
        where TTask : ITask<TEnvironmentContext>
    {
        #region Fields

        /// <summary>
        /// Fallback limits used when ConcurrencyController is null: at most 10 working tasks
        /// overall, and 1 per isolation family and per task family. They apply only to Exclusive
        /// tasks; Free tasks are started without checking any limit.
        /// </summary>
        public const int DefaultNumberOfConcurrentlyExecutedTasks = 10;
        public const int DefaultNumberOfConcurrentlyExecutedInFamily = 1;
        private readonly TaskExecutor<TEnvironmentContext, TTask> _executor = new TaskExecutor<TEnvironmentContext, TTask>();
        private readonly TaskRepository<TTask> _repository = new TaskRepository<TTask>();
        /// <summary>
        /// Holds per-task and per-family postpone entries; a task that IsPresent reports here is
        /// skipped when choosing tasks to start.
        /// </summary>
        private readonly TaskPostponeContainer _postpones = new TaskPostponeContainer();
        /// <summary>
        /// Tasks that called Complete are held here until OnExecutorChanged reads them, which is
        /// how a completed task is told apart from a cancelled one. All access locks on the set
        /// itself.
        /// </summary>
        private readonly HashSet<ITaskInfo> _successes = new HashSet<ITaskInfo>();

        #endregion

        #region Constructors

        internal TaskScheduler()
        {
            // This subscription is what drives OnExecutorChanged; without it, finished tasks would
            // never be reported as completed, cancelled, postponed or failed.
            _executor.Changed += OnExecutorChanged;
        }

        #endregion

        #region ITaskScheduler

        public event EventHandler<TaskEventArgs> TaskQueued;
        public event EventHandler<TaskEventArgs> TaskStarted;
        public event EventHandler<TaskPostponeEventArgs> TaskPostponed;
        public event EventHandler<TaskEventArgs> TaskCancelled;
        public event EventHandler<TaskEventArgs> TaskCompleted;
        public event EventHandler<TaskEventArgs> TaskAborted;
        public event EventHandler<TaskFailureEventArgs> TaskFailed;

        public ITaskSchedulerAlgorithmProvider<TTask> AlgorithmProvider { get; set; }

        public ITaskSchedulerConcurrencyController ConcurrencyController { get; set; }

        /// <summary>
        /// Each task is stored with a fresh TaskStatusInfo and no callback. TaskQueued is raised
        /// while the repository lock is still held, so handlers run inside that lock.
        /// </summary>
        public void Register<TExTask>(params TExTask[] tasks) where TExTask : TTask
        {
            lock (_repository)
            {
                foreach (var item in tasks)
                {
                    _repository.Add(item, new TaskStatusInfo(item));
                    OnTaskQueued(item);
                }
            }
        }

        /// <summary>
        /// The callback later receives true only when the task called Complete and finished with a
        /// Success result; cancellation, failure and removal pass false.
        /// </summary>
        public void Register<TExTask>(TExTask task, Action<TExTask, bool> onComplete) where TExTask : TTask
        {
            lock (_repository)
            {
                _repository.Add(task, new TaskStatusInfo(task), onComplete);
                OnTaskQueued(task);
            }
        }

        /// <summary>
        /// Synchronized locks on this instance for the whole call. Each pass materializes its bunch
        /// before starting any of it, so selection sees the state before that batch; passes repeat
        /// until one yields nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void ExecuteNextTasks(TEnvironmentContext environment)
        {
            TTask[] bunch;
            do
            {
                bunch = GetNextTasksToExecute().ToArray();
                foreach (var task in bunch)
                {
                    _executor.Execute(task, environment, this);
                    OnTaskStarted(task);
                }
            } while (bunch.Length > 0);
        }

        /// <summary>
        /// Returns false for an empty array.
        /// </summary>
        public bool IsAnyWorking(ITaskInfo[] tasks)
        {
            return tasks.Any(x => _executor.IsWorking(x));
        }

        public ITaskInfo[] GetTasks(Guid family)
        {
            return _repository.GetByFamily(family).Cast<ITaskInfo>().ToArray();
        }

        /// <summary>
        /// Only a cast, so it throws InvalidCastException when the info object is not a TTask.
        /// </summary>
        public TTask GetTaskByInfo(ITaskInfo info)
        {
            return (TTask)info;
        }

        /// <summary>
        /// Returns null for an unknown task. Otherwise the stored TaskStatusInfo object is updated
        /// in place with the working or queued state and the postpone time, so earlier holders of
        /// it see the change too.
        /// </summary>
        public TaskStatusInfo GetStatus(ITaskInfo task)
        {
            lock (_repository)
            {
                if (!_repository.Contains(task)) return null;

                var status = _repository.GetDetails((TTask)task);
                status.Status = _executor.IsWorking(task) ? TaskStatus.Working : TaskStatus.Queued;
                status.SetPostponeTime(_postpones.GetPostponeTime(task));
                return status;
            }
        }

        /// <summary>
        /// Returns the family's tasks as found before removal; each is aborted and its callback is
        /// run with false.
        /// </summary>
        public TTask[] RemoveTasksByTaskFamily(Guid taskFamily)
        {
            var tasks = _repository.GetByFamily(taskFamily);

            RemoveTasks(tasks);

            return tasks;
        }

        public void RemoveTask(ITaskInfo task)
        {
            if (_repository.Contains(task))
            {
                RemoveTasks(new ITaskInfo[] { task });
            }
        }

        /// <summary>
        /// Called by a running task. Removing it from the repository and recording it in _successes
        /// is what makes OnExecutorChanged report it as completed rather than postponed.
        /// </summary>
        void ITaskSchedulerContext.Complete(ITaskInfo task)
        {
            _repository.Remove(false, (TTask)task);
            _postpones.RemoveTask(task);
            lock (_successes)
            {
                _successes.Add(task);
            }
        }

        /// <summary>
        /// The calling task is filtered out, so the rest of its task family is aborted without
        /// aborting the caller itself.
        /// </summary>
        void ITaskSchedulerContext.RemoveFamily(ITaskInfo task)
        {
            var allByFamily = _repository.GetByFamily(task.TaskFamily).Where(t => !t.Equals(task));
            RemoveTasks(allByFamily.ToArray());
        }

        /// <summary>
        /// Same removal as Complete but without recording success, so a later Success result is
        /// reported as cancelled and the callback gets false.
        /// </summary>
        void ITaskSchedulerContext.Cancel(ITaskInfo task)
        {
            _repository.Remove(false, (TTask)task);
            _postpones.RemoveTask(task);
        }

        /// <summary>
        /// Only records the postpone and leaves the task in the repository, which is why
        /// OnExecutorChanged later reports it as postponed.
        /// </summary>
        void ITaskSchedulerContext.Postpone(ITaskInfo task, TimeSpan period)
        {
            _postpones.AddTask(task, period);
        }

        void ITaskSchedulerContext.Postpone(Guid family, TimeSpan period)
        {
            _postpones.AddFamily(family, period);
        }

        #endregion

        #region Events

        /// <summary>
        /// Each raiser passes this scheduler as sender and does nothing when there are no
        /// subscribers.
        /// </summary>
        private void OnTaskQueued(ITaskInfo task)
        {
            if (TaskQueued != null)
            {
                TaskQueued(this, new TaskEventArgs(task));
            }
        }

        private void OnTaskStarted(ITaskInfo task)
        {
            if (TaskStarted != null)
            {
                TaskStarted(this, new TaskEventArgs(task));
            }
        }

        private void OnTaskPostponed(ITaskInfo task, TimeSpan period)
        {
            if (TaskPostponed != null)
            {
                TaskPostponed(this, new TaskPostponeEventArgs(task, period));
            }
        }

        private void OnTaskCancelled(ITaskInfo task)
        {
            if (TaskCancelled != null)
            {
                TaskCancelled(this, new TaskEventArgs(task));
            }
        }

        private void OnTaskCompleted(ITaskInfo task)
        {
            if (TaskCompleted != null)
            {
                TaskCompleted(this, new TaskEventArgs(task));
            }
        }

        private void OnTaskAborted(ITaskInfo task)
        {
            if (TaskAborted != null)
            {
                TaskAborted(this, new TaskEventArgs(task));
            }
        }

        private void OnTaskFailed(ITaskInfo task, Exception reason)
        {
            if (TaskFailed != null)
            {
                TaskFailed(this, new TaskFailureEventArgs(task, reason));
            }
        }

        #endregion

        #region Support

        private int GetNumberOfConcurrentlyExecutedTasks()
        {
            if (ConcurrencyController == null)
            {
                return DefaultNumberOfConcurrentlyExecutedTasks;
            }
            
            return ConcurrencyController.GetNumberOfConcurrentlyExecutedTasks();
        }

        /// <summary>
        /// Used with both isolation-family and task-family Guids, so a controller receives either
        /// kind through this one overload.
        /// </summary>
        private int GetNumberOfConcurrentlyExecutedTasks(Guid family)
        {
            if (ConcurrencyController == null)
            {
                return DefaultNumberOfConcurrentlyExecutedInFamily;
            }
            
            return ConcurrencyController.GetNumberOfConcurrentlyExecutedTasks(family);
        }

        /// <summary>
        /// Without a provider no algorithms run, so CalculatePriority yields 0 for every task and
        /// ordering falls back to Importance.
        /// </summary>
        private ITaskSchedulerAlgorithm<TTask>[] GetAlgorithms(TaskSchedulerAlgorithmScope scope)
        {
            if (AlgorithmProvider == null)
            {
                return new ITaskSchedulerAlgorithm<TTask>[0];
            }
            
            return AlgorithmProvider.GetAlgorithms(scope);
        }

        /// <summary>
        /// Free tasks take precedence. If any Free task is ready, all of them are returned, highest
        /// Importance then Priority first, and Exclusive tasks wait for a later pass; otherwise at
        /// most one Exclusive task is returned.
        /// </summary>
        private IEnumerable<TTask> GetNextTasksToExecute()
        {
            #region IsolationFamily

            var ready = _repository.GetByPredicate(x => x.IsolationLevel == TaskIsolation.Free)
                .Where(item => !_executor.IsWorking(item))
                .Where(item => !_postpones.IsPresent(item))
                .OrderByDescending(item => item.Importance)
                .ThenByDescending(item => item.Priority);

            var found = false;
            foreach (var item in ready)
            {
                found = true;
                yield return item;
            }

            // Exclusive tasks are considered only on a pass that found no ready Free task.
            if (found)
            {
                yield break;
            }

            #endregion

            #region TaskFamily

            // An Exclusive task qualifies only while all working tasks, its isolation family and its
            // task family are below their concurrency limits. Each isolation family then offers its
            // best-ranked candidate, and the best of those across families is taken.
            var readyIsolate = _repository.GetByPredicate(x => x.IsolationLevel == TaskIsolation.Exclusive)
                .Where(item => !_executor.IsWorking(item))
                .Where(item => !_postpones.IsPresent(item))
                .Where(item => _executor.GetNumberOfWorkingTasks(x => true) < GetNumberOfConcurrentlyExecutedTasks())
                .Where(item =>
                       _executor.GetNumberOfWorkingTasks(x => x.IsolationFamily == item.IsolationFamily)
                       < GetNumberOfConcurrentlyExecutedTasks(item.IsolationFamily))
                .Where(item =>
                       _executor.GetNumberOfWorkingTasks(x => x.TaskFamily == item.TaskFamily)
                       < GetNumberOfConcurrentlyExecutedTasks(item.TaskFamily))
                .GroupBy(item => item.IsolationFamily)
                .Select(isolation => OrderTasks(TaskSchedulerAlgorithmScope.TaskFamily, isolation.ToArray()).First());

            // Take(1) allows one Exclusive start per pass, so the concurrency counts in the
            // filters above are evaluated again, including that start, on the next pass.
            foreach (var item in OrderTasks(TaskSchedulerAlgorithmScope.IsolationFamily, readyIsolate.ToArray()).Take(1))
            {
                yield return item;
            }

            #endregion
        }

        private void RemoveTasks(ITaskInfo[] infos)
        {
            var tasks = _repository.GetByInfo(infos);

            RemoveTasks(tasks);
        }

        private void RemoveTasks(TTask[] tasks)
        {
            // Callbacks are looked up while the tasks are still in the repository. ToDictionary
            // throws ArgumentException if the same task appears twice.
            var actions = tasks.ToDictionary(x => x, x => _repository.GetCompleteAction(x));
            // This is the same lock the Synchronized methods take, so removal cannot interleave
            // with starting tasks or processing results.
            lock (this)
            {
                foreach (var task in tasks)
                {
                    var success = _executor.Abort(task);
                    _repository.Remove(false, task);
                    _postpones.RemoveTask(task);
                    if (!success)
                    {
                        OnTaskAborted(task);
                    }
                }
            }
            // Callbacks run after the lock is released, each with false. Unlike in
            // OnExecutorChanged, an exception here is not caught and stops the remaining
            // callbacks.
            foreach (var action in actions.Where(x => x.Value != null))
            {
                action.Value.DynamicInvoke(action.Key, false);
            }
        }

        /// <summary>
        /// Lower combined priority comes first and ties go to higher Importance. Tasks still tied
        /// keep their input order because OrderBy is stable. Every task is scored against a full
        /// repository snapshot.
        /// </summary>
        private TTask[] OrderTasks(TaskSchedulerAlgorithmScope scope, TTask[] tasks)
        {
            var algorithms = GetAlgorithms(scope);

            var ordered = tasks.Select(task => new
                {
                    Task = task,
                    Priority = CalculatePriority(algorithms, _repository.GetByPredicate(x => true), task)
                })
                .OrderBy(item => item.Priority)
                .ThenByDescending(item => item.Task.Importance)
                .Select(item => item.Task);

            return ordered.ToArray();

        }

        /// <summary>
        /// Packs each algorithm's result into its own bit field, with the first algorithm in the
        /// highest bits. With widths 4 and 8 returning 3 and 5, the value goes 0&lt;&lt;4+3=3, then
        /// 3&lt;&lt;8+5=773. Once the widths add up past 64, the earliest bits are shifted out of
        /// the long.
        /// </summary>
        private long CalculatePriority(ITaskSchedulerAlgorithm<TTask>[] algorithms, TTask[] tasks, TTask task)
        {
            long value = 0;
            foreach (var algorithm in algorithms)
            {
                value <<= algorithm.Width;
                value += algorithm.Calculate(tasks, task);
            }
            return value;
        }
        #endregion

        #region Execution event handlers

        /// <summary>
        /// Synchronized, so changes are processed one at a time and never while ExecuteNextTasks or
        /// RemoveTasks holds the instance lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnExecutorChanged(object sender, EventArgs e)
        {
            // The result, callback and failure reason are all read before _executor.Remove is
            // called for the task.
            var tasks = _executor.GetCompletedTasks();
            foreach (var task in tasks)
            {
                var result = _executor.GetExecutionResult(task);
                var complete = _repository.GetCompleteAction(task);
                var exception = _executor.GetFailureReason(task);
                var success = false;
                // Read and cleared under the lock because Complete adds to _successes from the
                // executing side; the flag is captured before Remove clears it.
                lock (_successes)
                {
                    success = _successes.Contains(task);
                    _successes.Remove(task);
                }
                _executor.Remove(task);
                switch (result)
                {
                    // A Success result with the task still in the repository means it never called
                    // Complete or Cancel, so it is reported as postponed and stays queued, with the
                    // time left until its recorded postpone (zero if none).
                    case TaskExecutionResult.Success:
                        if (_repository.Contains(task))
                        {
                            // Postponed
                            OnTaskPostponed(task, (_postpones.GetPostponeTime(task) - DateTime.Now) ?? TimeSpan.Zero);
                        }
                        else
                        {
                            _repository.Remove(true, task);
                            if (success)
                            {
                                OnTaskCompleted(task);
                            }
                            else
                            {
                                OnTaskCancelled(task);
                            }
                            // Callback exceptions are swallowed so that one throwing callback does
                            // not stop the remaining finished tasks in this loop.
                            try
                            {
                                if (complete != null)
                                {
                                    complete.DynamicInvoke(task, success);
                                }
                            }
                            // ReSharper disable once EmptyGeneralCatchClause
                            catch (Exception)
                            {
                                // Do nothing
                            }
                        }
                        break;

                    // No completion callback is invoked for an aborted task in this branch.
                    case TaskExecutionResult.Aborted:
                        {
                            _repository.Remove(true, task);
                            OnTaskAborted(task);
                            break;
                        }

                    // The failure reason read earlier goes to TaskFailed, and then the callback
                    // receives false.
                    case TaskExecutionResult.Failure:
                        _repository.Remove(true, task);
                        OnTaskFailed(task, exception);
                        try
                        {
                            if (complete != null)
                            {
                                complete.DynamicInvoke(task, false);
                            }
                        }
                        // ReSharper disable once EmptyGeneralCatchClause
                        catch (Exception)
                        {
                            // Do nothing
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
