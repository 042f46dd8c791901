/*
 * Runs scheduler tasks on thread-pool threads and tracks them until they are removed. TaskExecutor
 * queues one TaskExecutorItem per task and keeps it in working. When the item runs, it registers
 * its thread, executes the task, records how it ended and calls Complete, which moves it to
 * finished and raises Changed. Queries, Abort and these callbacks share one lock on the executor
 * instance, since Synchronized instance methods lock on this. TaskPostponeContainer holds postpone
 * deadlines per task and per isolation family, and the event-args classes carry a task with a time
 * stamp, postpone period or failure reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Downloader.Scheduler
{
	/// <summary>
	/// Runs one task and records its outcome; State moves from Created to Starting and Working,
	/// then ends as Finished, Aborted or Failed.
	/// </summary>
	internal sealed class TaskExecutorItem<TEnvironmentContext, TTask>
		where TEnvironmentContext : IEnvironmentContext
		where TTask : ITask<TEnvironmentContext>
	{
		private readonly TTask task;
		private readonly ITaskExecutorContext<TEnvironmentContext, TTask> context;

		private readonly TEnvironmentContext environment;
		private readonly ITaskSchedulerContext scheduler;

		private TaskExecutorItemState state;
		private Exception failureReason;


		#region Constructors

		public TaskExecutorItem(
			TTask task,
			ITaskExecutorContext<TEnvironmentContext, TTask> context,
			TEnvironmentContext environment,
			ITaskSchedulerContext scheduler)
		{
			this.task = task;
			this.context = context;
			this.environment = environment;
			this.scheduler = scheduler;

			this.state = TaskExecutorItemState.Created;
		}

		#endregion


		#region Public Properties

		public TaskExecutorItemState State
		{
			get { return state; }
		}

		public TTask Task
		{
			get { return task; }
		}

		#endregion


		#region Methods

		public Exception GetFailureReason()
		{
			return failureReason;
		}

		public void Execute(object state)
		{
			this.state = TaskExecutorItemState.Starting;

			try
			{
				// Register maps the task to the current pool thread so Abort can reach it, and it
				// runs before the task so the thread is known while the task works.
				context.Register(this);

				this.state = TaskExecutorItemState.Working;
				task.Execute(environment, scheduler);
				this.state = TaskExecutorItemState.Finished;
			}
			catch (ThreadAbortException) 
			{
				this.state = TaskExecutorItemState.Aborted;
			}
			catch (Exception reason)
			{
				this.state = TaskExecutorItemState.Failed;
				failureReason = reason;
			}
			finally
			{
				// Runs on every outcome, so the item leaves working and lands in finished however
				// the task ended.
				context.Complete(this);
			}

			// Waits for an Abort that has already found this thread, so its abort lands here
			// and not in the next work item of the pool thread.
			lock (this) { }
		}

		#endregion
	}

	public class TaskEventArgs : EventArgs
	{
		private readonly DateTime stamp;
		private readonly ITaskInfo task;

		#region Constructors

		internal TaskEventArgs(ITaskInfo task)
		{
			// Stamp is local time taken when the args are created, not when handlers run.
			this.stamp = DateTime.Now;
			this.task = task;
		}

		#endregion


		#region Public Properties

		public DateTime Stamp
		{
			get { return stamp; }
		}

		public ITaskInfo Task
		{
			get { return task; }
		}

		#endregion
	}

	public sealed class TaskPostponeEventArgs : TaskEventArgs
	{
		private readonly TimeSpan period;

		#region Constructors

		internal TaskPostponeEventArgs(ITaskInfo task, TimeSpan period)
			: base(task)
		{
			this.period = period;
		}

		#endregion


		#region Public Properties

		public TimeSpan Period
		{
			get { return period; }
		}

		#endregion
	}

	public sealed class TaskFailureEventArgs : TaskEventArgs
	{
		private readonly Exception reason;

		#region Constructors

		internal TaskFailureEventArgs(ITaskInfo task, Exception reason)
			: base(task)
		{
			this.reason = reason;
		}

		#endregion


		#region Public Properties

		public Exception Reason
		{
			get { return reason; }
		}

		#endregion
	}

	internal sealed class TaskExecutor<TEnvironmentContext, TTask> : ITaskExecutorContext<TEnvironmentContext, TTask>
		where TEnvironmentContext : IEnvironmentContext
		where TTask : ITask<TEnvironmentContext>
	{
		#region Members

		/// <summary>
		/// Holds items that are queued or running; finished holds completed items until Remove
		/// drops them by task.
		/// </summary>
		private readonly HashSet<TaskExecutorItem<TEnvironmentContext, TTask>> working;
		private readonly HashSet<TaskExecutorItem<TEnvironmentContext, TTask>> finished;

		/// <summary>
		/// Maps each task to the pool thread running it, filled by Register and cleared by
		/// Complete, so only tasks that have actually started can be aborted.
		/// </summary>
		private readonly Dictionary<TTask, Thread> threads;

		#endregion


		#region Constructors

		public TaskExecutor()
		{
			working = new HashSet<TaskExecutorItem<TEnvironmentContext, TTask>>();
			finished = new HashSet<TaskExecutorItem<TEnvironmentContext, TTask>>();

			threads = new Dictionary<TTask, Thread>();
		}

		#endregion


		#region Methods

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Execute(TTask task, TEnvironmentContext environment, ITaskSchedulerContext scheduler)
		{
			var item = new TaskExecutorItem<TEnvironmentContext, TTask>(task, this, environment, scheduler);
			// The item is added to working while holding the same lock Register needs, so by the
			// time Register runs, Abort can find the item in working.
			if (ThreadPool.QueueUserWorkItem(item.Execute))
				working.Add(item);
		}

		/// <summary>
		/// Returns false when the task has no registered thread, meaning it has not started or has
		/// already completed; otherwise returns true. The item's monitor is taken while still under
		/// the executor lock, and thread.Abort runs outside that lock so the aborted thread can
		/// still enter Complete. If another caller holds the item's monitor, this call returns true
		/// without aborting.
		/// </summary>
		public bool Abort(TTask task)
		{
			Thread thread = null;
			TaskExecutorItem<TEnvironmentContext, TTask> item = null;

			lock (this)
			{
				if (!threads.ContainsKey(task))
					return false;

				thread = threads[task];
				item = working.First(x => x.Task.Equals(task));
				if (!Monitor.TryEnter(item))
					return true;
			}

			try
			{
				thread.Abort();
			}
			finally
			{
				Monitor.Exit(item);
			}
			return true;
		}

		#endregion

		#region ITaskExecutor<TEnvironmentContext,TTask> Members

		[MethodImpl(MethodImplOptions.Synchronized)]
		public int GetNumberOfWorkingTasks(Predicate<TTask> predicate)
		{
			return working.Where(x => predicate(x.Task)).Count();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TTask[] GetCompletedTasks()
		{
			return finished.Select(x => x.Task).ToArray();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsCompleted(ITaskInfo task)
		{
			return finished.Any(x => x.Task.Equals(task));
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsWorking(ITaskInfo task)
		{
			return
				working.Any(x => x.Task.Equals(task)) ||
				finished.Any(x => x.Task.Equals(task))
				;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TaskExecutionResult GetExecutionResult(ITaskInfo task)
		{
			// First throws InvalidOperationException when the task has not completed.
			var item = finished.First(x => x.Task.Equals(task));
			switch (item.State)
			{
				case TaskExecutorItemState.Aborted:
					return TaskExecutionResult.Aborted;
				case TaskExecutorItemState.Failed:
					return TaskExecutionResult.Failure;
				case TaskExecutorItemState.Finished:
					return TaskExecutionResult.Success;
				default:
					throw new InvalidOperationException();
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public Exception GetFailureReason(TTask task)
		{
			// Returns the stored exception only for Failed items; Aborted and Finished items give
			// null.
			var item = finished.First(x => x.Task.Equals(task));

			if (item.State == TaskExecutorItemState.Failed)
				return item.GetFailureReason();
			else
				return null;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Remove(TTask task)
		{
			finished.RemoveWhere(x => x.Task.Equals(task));
		}
		#endregion

		#region ITaskExecutorContext<TEnvironmentContext,TTask> Members

		public event EventHandler Changed;

		private void OnChanged()
		{
			// Each handler is started asynchronously with BeginInvoke, so Complete does not run
			// subscriber code while holding the executor lock.
			if (Changed != null)
				foreach (var handler in Changed.GetInvocationList().Cast<EventHandler>())
					handler.BeginInvoke(this, EventArgs.Empty, null, null);
		}


		[MethodImpl(MethodImplOptions.Synchronized)]
		void ITaskExecutorContext<TEnvironmentContext, TTask>.Register(TaskExecutorItem<TEnvironmentContext, TTask> item)
		{
			// Dictionary.Add throws if the same task is already mapped; the exception is caught in
			// the item's Execute and ends it as Failed.
			threads.Add(item.Task, Thread.CurrentThread);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		void ITaskExecutorContext<TEnvironmentContext, TTask>.Complete(TaskExecutorItem<TEnvironmentContext, TTask> item)
		{
			threads.Remove(item.Task);
			working.Remove(item);
			finished.Add(item);

			OnChanged();
		}

		#endregion
	}

	/// <summary>
	/// Remembers until when a task, or every task of an isolation family, is postponed; expired
	/// deadlines are pruned on each lookup.
	/// </summary>
	internal sealed class TaskPostponeContainer
	{
		#region Members

		private readonly Dictionary<ITaskInfo, DateTime> entries = new Dictionary<ITaskInfo, DateTime>();
		private readonly Dictionary<Guid, DateTime> isolations = new Dictionary<Guid, DateTime>();

		#endregion


		#region Methods

		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime AddTask(ITaskInfo task, TimeSpan period)
		{
			// A new postpone never shortens an existing one: with an entry at 10:05 and now +
			// period at 10:02, the entry stays 10:05, yet 10:02 is returned.
			var postpone = DateTime.Now + period;
			if (entries.ContainsKey(task))
				if (entries[task] < postpone)
					entries[task] = postpone;

			if (!entries.ContainsKey(task))
				entries.Add(task, postpone);

			return postpone;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime AddFamily(Guid family, TimeSpan period)
		{
			var postpone = DateTime.Now + period;
			if (isolations.ContainsKey(family))
				if (isolations[family] < postpone)
					isolations[family] = postpone;

			if (!isolations.ContainsKey(family))
				isolations.Add(family, postpone);

			return postpone;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveTask(ITaskInfo task)
		{
			entries.Remove(task);
		}

		public bool IsPresent(ITaskInfo task)
		{
			return GetPostponeTime(task) != null;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime? GetPostponeTime(ITaskInfo task)
		{
			RemoveOutdatedEntries();

			// A task's own deadline takes priority over its family's.
			if (entries.ContainsKey(task))
				return entries[task];

			var isolationTimes = isolations.Where(entry => task.IsolationFamily == entry.Key).Select(entry => entry.Value);

			var time = isolationTimes.FirstOrDefault();
			// default(DateTime) stands for no family entry, since FirstOrDefault returns it on an
			// empty sequence.
			if (time != default(DateTime))
				return time;

			return null;
		}

		private void RemoveOutdatedEntries()
		{
			var outdated = entries
				.Where(entry => entry.Value < DateTime.Now)
				.Select(entry => entry.Key);

			// ToArray copies the keys first, because removing from a dictionary while enumerating
			// it throws.
			foreach (var item in outdated.ToArray())
				entries.Remove(item);

			var outdatedIsolations = isolations
				.Where(entry => entry.Value < DateTime.Now)
				.Select(entry => entry.Key);

			foreach (var outdatedIsolation in outdatedIsolations.ToArray())
				isolations.Remove(outdatedIsolation);
		}

		#endregion
	}

}
