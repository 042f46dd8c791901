/*
 * Scores a task by the position of its isolation family in the configured provider list, which is
 * read from the Configuration on each call.
 */
using System;
using Html.Downloader.Engine.Configuring;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	internal sealed class ProvidersOrderAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		private Configuration configuration;

		public ProvidersOrderAlgorithm(Configuration configuration)
		{
			this.configuration = configuration;
		}

		public Guid Id
		{
			get { return new Guid("{2C525AC5-6E9B-44fa-AF85-44644C51B1B1}"); }
		}

		public string Name
		{
			get { return "User's provider priority"; }
		}

		public int Width
		{
			get { return 8; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.IsolationFamily; }
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			// A negative position means the family is not listed, and it scores 255, the top of
			// the 8-bit width; listed families are capped at 254, so any listed family ranks
			// before any unlisted one.
			var position = this.configuration.Providers.GetPosition(task.IsolationFamily);
			return position >= 0
					? Math.Min(254, position)
					: 255;
		}
	}
}
