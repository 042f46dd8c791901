using System;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	/// <summary>
	/// Maps priority to 1..5, Highest 1 and Lowest 5, as the scheduler runs the lowest score first;
	/// unknown values score as Normal.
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
			get { return TaskSchedulerAlgorithmScope.TaskFamily; }
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			switch (task.Priority)
			{
				case TaskPriority.Highest:
					return 1;
				case TaskPriority.High:
					return 2;
				case TaskPriority.Normal:
					return 3;
				case TaskPriority.Low:
					return 4;
				case TaskPriority.Lowest:
					return 5;
				default:
					return 3;
			}
		}
	}
}
