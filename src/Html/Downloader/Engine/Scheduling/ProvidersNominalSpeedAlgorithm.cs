/*
 * Scores a task by how its provider ranks by nominal speed among the download-capable providers
 * given at construction. The ranked list is built once, and each Calculate call looks up the
 * task's Provider id in it and returns the zero-based rank, capped to fit the 4-bit width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Engine.Scheduling
{
	internal sealed class ProvidersNominalSpeedAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		private readonly IList<IHostingInfo> providers;

		public ProvidersNominalSpeedAlgorithm(IHostingInfo[] providers)
		{
			// Providers without the Download operation are dropped, and the rest are sorted
			// fastest first; providers with equal speeds keep their input order.
			this.providers = providers
				.Where(provider => ((provider.Operations & CreationOperation.Download) == CreationOperation.Download))
				.OrderByDescending<IHostingInfo, long>(provider => provider.NominalSpeed.Bytes)
				.ToArray();
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			// Speeds of 5, 2 and 1 MB give ranks 0, 1 and 2; a provider missing from the list, or
			// ranked 15 or beyond, scores 15.
			var provider = this.providers.FirstOrDefault(x => x.Id == task.Provider);
			return provider != null
					? Math.Min(15, this.providers.IndexOf(provider))
					: 15;
		}

		public Guid Id
		{
			get { return new Guid("{FBAF6501-7915-4c70-A0CC-5D326FEAC21D}"); }
		}

		public string Name
		{
			get { return "Nominal speed"; }
		}

		public int Width
		{
			get { return 4; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.IsolationFamily; }
		}
	}
}
