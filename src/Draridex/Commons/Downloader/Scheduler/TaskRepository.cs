/*
 * Holds a set of tasks, each with its status details and an optional completion delegate, kept in
 * three collections keyed by the same task. Every public method is Synchronized, so calls lock on
 * the repository instance and the three collections change together. Lookups match tasks against
 * ITaskInfo values through Equals and return copied arrays rather than live queries.
 */
using Draridex.Commons.Downloader.Scheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// 任务库，描述各状态/队列的任务
    /// </summary>
    internal sealed class TaskRepository<TTask> where TTask : ITaskInfo
    {
        private readonly HashSet<TTask> tasks = new HashSet<TTask>();
        /// <summary>
        /// A null value means the task was added without a completion delegate.
        /// </summary>
        private readonly Dictionary<TTask, Delegate> onCompletes = new Dictionary<TTask, Delegate>();
        private readonly Dictionary<TTask, TaskStatusInfo> details = new Dictionary<TTask, TaskStatusInfo>();
        /// <summary>
        /// 添加新任务
        /// </summary>
        /// <param name="task">待添加的任务</param>
        /// <param name="details">任务详情</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Add(TTask task, TaskStatusInfo details)
        {
            tasks.Add(task);
            // Dictionary.Add throws if the task already has details, after tasks.Add has already
            // run, so a task must be removed before it is added again.
            this.details.Add(task, details);
            // The indexer overwrites any delegate left behind by Remove(false, ...), so a re-added
            // task never inherits an old callback.
            onCompletes[task] = null;
        }

        /// <summary>
        /// 添加新任务
        /// </summary>
        /// <param name="task">待添加的任务</param>
        /// <param name="details">任务详情</param>
        /// <param name="action">任务完成时的事件</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Add(TTask task, TaskStatusInfo details, Delegate action)
        {
            tasks.Add(task);
            this.details.Add(task, details);
            onCompletes[task] = action;
        }

        /// <summary>
        /// 确认是否存在
        /// </summary>
        /// <param name="task">待查询的任务</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Contains(ITaskInfo task)
        {
            // This scans every task with Equals instead of using the HashSet lookup, so an
            // ITaskInfo that is not a TTask can still match.
            return tasks.Any(x => x.Equals(task));
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="info">任务信息</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TTask GetByInfo(ITaskInfo info)
        {
            var result = from task in tasks
                         where task.Equals(info)
                         select task;
            // Returns default(TTask) when no task equals info.
            return result.FirstOrDefault();
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="infos">任务信息</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TTask[] GetByInfo(ITaskInfo[] infos)
        {
            // The join uses the default equality of ITaskInfo, both GetHashCode and Equals, and
            // yields one result per matching pair, so an info listed twice returns its task twice.
            var result = from task in tasks
                         join info in infos on (ITaskInfo)task equals info
                         select task;
            return result.ToArray();
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="family">任务族</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TTask[] GetByFamily(System.Guid family)
        {
            // A task matches when the Guid is either its task family or its isolation family.
            var result = from task in tasks
                         where task.TaskFamily == family || task.IsolationFamily == family
                         select task;
            // ToArray copies the result while the lock is held, so callers can iterate it after
            // the lock is released.
            return result.ToArray();
        }

        /// <summary>
        /// 获取任务
        /// </summary>
        /// <param name="predicate">筛选器</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TTask[] GetByPredicate(System.Predicate<ITaskInfo> predicate)
        {
            // The predicate runs inside the lock, so it must not block on another thread that
            // needs this repository.
            var result = from x in tasks
                         where predicate(x)
                         select x;
            return result.ToArray();
        }

        /// <summary>
        /// 提取任务完成时通知应用程序的控制
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Delegate GetCompleteAction(TTask task)
        {
            // Null here means either the task is unknown or it was added without a delegate.
            return onCompletes.ContainsKey(task) ? onCompletes[task] : null;
        }

        /// <summary>
        /// 获取任务细节
        /// </summary>
        /// <param name="task">任务</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TaskStatusInfo GetDetails(TTask task)
        {
            return details.ContainsKey(task) ? details[task] : null;
        }

        /// <summary>
        /// 移除任务
        /// </summary>
        /// <param name="completions">是否连回调控件一起移除</param>
        /// <param name="tasks">待移除的任务</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Remove(bool completions, params TTask[] tasks)
        {
            // Tasks that are not present are ignored, and an empty array does nothing.
            foreach (var task in tasks)
            {
                this.tasks.Remove(task);
                details.Remove(task);
                // When completions is false the callback entry stays, so GetCompleteAction still
                // returns it after removal, until the same task is added again and replaces it.
                if (completions) onCompletes.Remove(task);
            }
        }
    }
}
