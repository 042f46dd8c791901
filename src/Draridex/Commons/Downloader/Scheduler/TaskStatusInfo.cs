/*
 * Holds a task's status, starting at Queued, and an optional postpone time that is absent until
 * SetPostponeTime gives it one.
 */
using System;

namespace Draridex.Commons.Downloader.Scheduler
{
	public sealed class TaskStatusInfo
	{
		private readonly ITaskInfo task;
		private TaskStatus status;
		private DateTime? postponed;

		#region Constructors

		internal TaskStatusInfo(ITaskInfo task)
		{
			this.task = task;
			status = TaskStatus.Queued;
			postponed = null;
		}

		#endregion


		#region Public Properties

		public ITaskInfo Task
		{
			get { return task; }
		}

		public TaskStatus Status
		{
			get { return status; }
			internal set { status = value; }
		}

		#endregion

		#region Methods

		public bool IsPostponed()
		{
			return postponed.HasValue;
		}

		public DateTime GetPostponeTime()
		{
			// Throws InvalidOperationException when no postpone time is set; check IsPostponed
			// first.
			return postponed.Value;
		}

		internal void SetPostponeTime(DateTime? postponed)
		{
			this.postponed = postponed;
		}

		#endregion
	}
}
