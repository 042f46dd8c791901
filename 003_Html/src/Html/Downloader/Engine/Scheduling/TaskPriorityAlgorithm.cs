using System;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	/// <summary>
	/// Maps priority to 1..5, Deferred lowest and Critical highest; unknown values score as Normal.
	/// All fit the 3-bit width.
	/// </summary>
	internal sealed class TaskPriorityAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		public Guid Id
		{
			get { return new Guid("{0337D297-D37C-4e42-B58D-530C23400FB2}"); }
		}

		public string Name
		{
			get { return "Task priority"; }
		}

		public int Width
		{
			get { return 3; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.OwnerFabric; }
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			switch (task.Priority)
			{
				case TaskPriority.Critical:
					return 5;
				case TaskPriority.High:
					return 4;
				case TaskPriority.Normal:
					return 3;
				case TaskPriority.Low:
					return 2;
				case TaskPriority.Deferred:
					return 1;
				default:
					return 3;
			}
		}
	}
}
