/*
 * Expands one source of a download item into the hosted files that its page links to. OnExecute
 * asks the hostings gateway for the links behind the source and keeps those that the environment
 * can both classify to a provider and analyze to a resource. It adds each survivor to the item as
 * a new ItemResource, then drops the original source from the item. The remaining members fix
 * scheduling traits (low priority, important, exclusive isolation, the item's id as task family)
 * and write provider- and item-tagged log lines from the lifecycle hooks.
 */
using System;
using System.Linq;
using Draridex.Commons.Logging;
using Html.Downloader.Engine.Configuring;
using MDownloader.Engine;
using MDownloader.Engine.Common;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;
using Draridex.Commons.Downloader;
using PostponeException = MDownloader.Hostings.Exceptions.PostponeException;
using TimeoutException = MDownloader.Hostings.Exceptions.TimeoutException;
using TaskPriority = Draridex.Commons.Downloader.Scheduler.TaskPriority;

namespace Html.Downloader.Engine.Tasks
{
	internal sealed class GetExternalLinksTask : DownloadTaskBase, ITagged<ItemResource>
	{
		/// <summary>
		/// The source whose page lists the links. It is removed from the item after its links are
		/// added, which is what IsPartiallyCompleted checks.
		/// </summary>
		private readonly ItemResource source;
		private readonly IHostingInfo provider;
		/// <summary>
		/// An optional proxy; when it is null, the gateway request is sent with no proxy (see
		/// CreateSpecification).
		/// </summary>
		private readonly HostingProxy proxy;
		/// <summary>
		/// A log source tagged with the provider's and the item's id and name, shared by every log
		/// line of this task.
		/// </summary>
		private readonly LogSource taggedSource;

		public GetExternalLinksTask(DownloadItem item, ItemResource source, IHostingInfo provider, HostingProxy proxy) : base(TaskPriority.Low, item)
		{
			this.source = source;
			this.provider = provider;
			this.proxy = proxy;
			this.taggedSource =
				Source.Tag(new LogTag(this.provider.Id.ToString(), this.provider.Name),
				new LogTag(this.item.Id.ToString(), this.item.Name));
		}

		protected override string GetTaskName()
		{
			return this.provider.Name;
		}

		protected override TaskImportance GetImportance()
		{
			return TaskImportance.Important;
		}

		protected override TaskIsolation GetIsolation()
		{
			return TaskIsolation.Exclusive;
		}

		/// <summary>
		/// Each call returns a new Guid, so the value never equals any other call's or task's
		/// isolation family.
		/// </summary>
		protected override Guid GetIsolationFamily()
		{
			return Guid.NewGuid();
		}

		protected override Guid GetTaskFamily()
		{
			return this.item.Id;
		}

		/// <summary>
		/// Like the isolation family, this is a fresh Guid on each call rather than the hosting
		/// provider's id.
		/// </summary>
		protected override Guid GetProvider()
		{
			return Guid.NewGuid();
		}

		/// <summary>
		/// The postpone period comes from the hosting provider's configured default.
		/// </summary>
		protected override TimeSpan GetDefaultPostponePeriod()
		{
			return this.provider.DefaultPostponeTime;
		}

		protected override void OnExecute(IDownloaderCallback environment)
		{
			try
			{
				var gateway = environment.GetGateway();
				// The RetrievableSource reuses the item's id and name together with this source's
				// link and provider.
				var links = gateway.GetLinks(new DownloadContentTask.RetrievableSource { Id = this.item.Id, Name = this.item.Name, Link = this.source.Location, Provider = this.source.Provider }, CreateSpecification());

				// Links that Classify maps to null are dropped. The Uri constructor throws on a
				// link that is not an absolute URI.
				var linkfarms = links
					.Select(link => new { link, provider = environment.Classify(new Uri(link)) })
					.Where(e => e.provider != null);

				// Second filter: links for which Analyze returns null are dropped as well.
				var resources = linkfarms
					.Select(e => new { e, resource = environment.Analyze(e.provider, new Uri(e.link)) })
					.Where(e => e.resource != null);

				// Each surviving link becomes an ItemResource of this item, carrying the analyzed
				// id, provider, name, size and location, plus an origin of "AGGREGATE" and the
				// classified provider's name.
				var sources = resources
					.Select(e => new ItemResource(this.item, e.resource.Id, e.resource.Provider, e.resource.Name, e.resource.Size, e.resource.Location, new ItemOrigin("AGGREGATE", e.e.provider.Name)));

				// ToArray runs every Classify and Analyze call before the first AddSource, so an
				// exception on any link leaves the item's sources untouched.
				foreach (var src in sources.ToArray())
				{
					this.item.AddSource(src);
				}

				// The original source is removed only after all the new sources are added. From
				// then on, IsPartiallyCompleted reports true.
				this.item.RemoveSource(this.source);
			}
			catch (TimeoutException)
			{
				// A gateway timeout is rethrown as a PostponeException with the value 60, rather
				// than leaving as a TimeoutException.
				throw new PostponeException(60);
			}
			catch (NotFoundException)
			{
				// The source is marked Removed before the NotFoundException continues upward, so
				// its status shows the missing page whatever handles the exception next.
				this.source.Status = ResourceStatus.Removed;
				throw;
			}
		}

		/// <summary>
		/// True once this source is no longer among the item's sources, which happens at the end of
		/// a successful OnExecute.
		/// </summary>
		protected override bool IsPartiallyCompleted()
		{
			return !this.item.GetSources().Contains(this.source);
		}

		/// <summary>
		/// This task never reports itself as completed.
		/// </summary>
		protected override bool IsCompleted()
		{
			return false;
		}

		protected override void OnStarting(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Info, string.Format("Retrieving external links from '{0}'; link='{1}'...", this.provider.Name, this.source.Location));
		}

		protected override void OnComplete(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Info, string.Format("External links from '{0}' was successfully retrieved.", this.provider.Name, this.source.Location));
		}

		protected override void OnNotFound(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Warning, string.Format("External links from '{0}' was not found; link='{1}'.", this.provider.Name, this.source.Location));
		}

		protected override void OnPostponed(IDownloaderCallback environment, TimeSpan period)
		{
			environment.Log(this.taggedSource, LogLevel.Info, string.Format("'{0}' is busy and was postponed; period={2} seconds; link='{1}'.", this.provider.Name, this.source.Location, period.TotalSeconds));
		}

		protected override void OnAbort(IDownloaderCallback environment)
		{
			environment.Log(this.taggedSource, LogLevel.Info, string.Format("Aborting getting external links from '{0}'; link='{1}'.", this.provider.Name, this.source.Location));
		}

		protected override void OnFailure(IDownloaderCallback environment, Exception ex)
		{
			environment.Log(this.taggedSource, LogLevel.Fatal, string.Format("'{0}': Unexpected exception; link='{1}'; message='{2}'.", this.provider.Name, this.source.Location, ex.Message),
				new LogAttachment("Exception", System.Text.Encoding.UTF8.GetBytes(ex.StackTrace), "txt"));
		}

		protected override void OnCancelled(IDownloaderCallback environment, Exception ex, int trials)
		{
			environment.Log(this.taggedSource, LogLevel.Warning, string.Format("'{0}': To many exceptions occurred; trials={1}. Task was cancelled.", this.provider.Name, trials));
		}

		/// <summary>
		/// Builds the gateway request options: a Proxy from the stored address and port when a
		/// proxy is set, otherwise null for both arguments.
		/// </summary>
		private DownloadSpecification CreateSpecification()
		{
			return this.proxy != null
				? new DownloadSpecification(new Proxy(this.proxy.Address, this.proxy.Port), null)
				: new DownloadSpecification(null, null);
		}

		/// <summary>
		/// Exposes the expanded source as this task's ItemResource tag.
		/// </summary>
		ItemResource ITagged<ItemResource>.Tag
		{
			get { return this.source; }
		}
	}
}
