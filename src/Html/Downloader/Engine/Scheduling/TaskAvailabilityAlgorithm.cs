/*
 * Scores a task by how many distinct providers appear among the given tasks of its task family,
 * capped at 15 to fit the 4-bit width.
 */
using System;
using System.Linq;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	internal sealed class TaskAvailabilityAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		public Guid Id
		{
			get { return new Guid("{438A18EC-E2A3-4c6b-A5B8-93E39EDCAB85}"); }
		}

		public string Name
		{
			get { return "Task availability"; }
		}

		public int Width
		{
			get { return 4; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.TaskFamily; }
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			// Tasks in the family from providers A, A and B count as 2; the task itself counts
			// only if it is in the tasks array.
			var providers = tasks.Where(x => x.TaskFamily == task.TaskFamily)
								 .Select(x => x.Provider)
								 .Distinct()
								 .Count();

			return Math.Min(15, providers);
		}
	}
}
