/*
 * Fetches a resource's name and size from one hosting provider for a link, optionally through a
 * proxy, as a scheduled task. OnExecute sends a Target built from the link to the gateway it gets
 * from the callback, stores the result, and treats an empty name as not found. The task counts as
 * completed once a name is stored, and GetResult returns that name and size or null. The On...
 * handlers only log, through a log source tagged with the provider's id and name.
 */
using System;
using System.Text;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Logging;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;
using TaskPriority = Draridex.Commons.Downloader.Scheduler.TaskPriority;

namespace Html.Downloader.Engine.Tasks
{
	internal sealed class GetResourceMetadataTask : DownloadTaskBase, IResultable<GetResourceMetadataTask.Result>
	{
		/// <summary>
		/// Returned by GetResult; Size records whether the provider reported an exact or an
		/// approximate size.
		/// </summary>
		public sealed class Result
		{
			public String Name { get; set; }

			public DataSize Size { get; set; }
		}

		/// <summary>
		/// The retrievable item passed to the gateway, standing for the link being looked up.
		/// </summary>
		private sealed class Target : IRetrievable
		{
			public Guid Id { get; set; }

			public string Name { get; set; }

			public Guid Provider { get; set; }

			public Uri Link { get; set; }
		}

		private readonly IHostingInfo provider;
		private readonly Uri location;
		private readonly LogSource taggedSource;
		private readonly HostingProxy proxy;
		private DataSize size;
		private String name;
		/// <summary>
		/// Counts not-found outcomes across runs of this task and is never reset; it is separate
		/// from the trials argument of OnCancelled.
		/// </summary>
		private int trials;

		public GetResourceMetadataTask(IHostingInfo provider, Uri location, HostingProxy proxy)
			: base(TaskPriority.Normal, null)
		{
			this.provider = provider;
			this.location = location;
			this.proxy = proxy;

			this.taggedSource = TaskBase.Source.Tag(
				new LogTag(this.provider.Id.ToString(), this.provider.Name)
			);
		}

		protected override String GetTaskName()
		{
			return "Metadata";
		}

		protected override TaskImportance GetImportance()
		{
			return TaskImportance.Important;
		}

		protected override TaskIsolation GetIsolation()
		{
			return TaskIsolation.Free;
		}

		/// <summary>
		/// Each of these three returns a new Guid on every call, so no other task shares this
		/// task's isolation family, task family or provider value.
		/// </summary>
		protected override Guid GetIsolationFamily()
		{
			return Guid.NewGuid();
		}

		protected override Guid GetTaskFamily()
		{
			return Guid.NewGuid();
		}

		protected override Guid GetProvider()
		{
			return Guid.NewGuid();
		}

		protected override TimeSpan GetDefaultPostponePeriod()
		{
			return this.provider.DefaultPostponeTime;
		}

		/// <summary>
		/// Completion depends only on the name, so a stored size of zero still counts as completed.
		/// </summary>
		protected override Boolean IsCompleted()
		{
			return !String.IsNullOrEmpty(this.name);
		}

		protected override void Postpone(ITaskSchedulerContext scheduler, TimeSpan period)
		{
			scheduler.Postpone(this, period);
		}

		protected override void OnExecute(IDownloaderCallback environment)
		{
			try
			{
				var services = environment.GetGateway();

				var target = new Target()
				{
					Id = Guid.NewGuid(),
					Name = this.location.ToString(),
					Link = this.location,
					Provider = this.provider.Id
				};

				var specification = this.CreateSpecification();
				var result = services.GetResourceMetadata(target, specification);

				var sizeMode = result.IsSizeApproximate() ? DataSizeMode.Approximate : DataSizeMode.Exact;
				this.size = new DataSize(sizeMode, result.Size);
				this.name = result.Name;

				// An empty name is thrown as NotFoundException, so it takes the same retry path
				// below as a not-found reported by the provider.
				if (String.IsNullOrEmpty(this.name))
				{
					throw new NotFoundException();
				}
			}
			catch (NotFoundException)
			{
				// The first and second not-found outcomes set trials to 1 and 2 and throw
				// PostponeException(2); the third one rethrows the NotFoundException.
				trials++;

				if (this.trials < 3)
				{
					throw new PostponeException(2);
				}
				else
				{
					throw;
				}
			}
		}

		protected override void OnStarting(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Info,
				String.Format("Retrieving metadata from '{0}'; link='{1}'...",
								this.provider.Name, this.location)
			);
		}

		protected override void OnComplete(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Info,
				String.Format("Metadata from '{0}' was successfully retrieved. Found file '{3}' '{2}' in size.",
								this.provider.Name, this.location, this.size, this.name)
			);
		}

		protected override void OnNotFound(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Warning,
				String.Format("Resource from '{0}' was not found; link='{1}'.",
								this.provider.Name, this.location)
			);
		}

		protected override void OnBadPasscode(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Warning,
				String.Format("Provider '{0}' has not accepted passcode.", this.provider.Name)
			);
		}

		protected override void OnFailure(IDownloaderCallback environment, Exception ex)
		{
			environment.Log(this.taggedSource, LogLevel.Fatal,
				String.Format(
					"'{0}': Unexpected exception; link='{1}'; message='{2}'.",
					this.provider.Name, this.location, ex.Message
				),
				new LogAttachment("Exception", Encoding.UTF8.GetBytes(ex.StackTrace), "txt")
			);
		}

		protected override void OnCancelled(IDownloaderCallback environment, Exception ex, int trials)
		{
			environment.Log(this.taggedSource, LogLevel.Warning,
				String.Format("'{0}': To many exceptions occured; trials={1}. Task was cancelled.", this.provider.Name, trials)
			);
		}

		private DownloadSpecification CreateSpecification()
		{
			// With a proxy, only its address and port are passed on; the second specification
			// argument is null in both branches.
			if (this.proxy != null)
			{
				return new DownloadSpecification(
					new MDownloader.Hostings.Common.Proxy(this.proxy.Address, this.proxy.Port),
					null
				);
			}
			else
			{
				return new DownloadSpecification(null, null);
			}
		}

		Result IResultable<Result>.GetResult()
		{
			// Returns null until OnExecute has stored a non-empty name, which matches IsCompleted.
			if (String.IsNullOrEmpty(this.name))
			{
				return null;
			}

			return new Result()
			{
				Name = this.name,
				Size = this.size
			};
		}
	}
}
