/*
 * Base for tasks that download an item. Execute runs OnStarting, then OnExecute, and reports the
 * outcome to the scheduler. It turns each kind of failure into a cancel or a postponement of the
 * task, its provider or its isolation family, and calls the matching On hook that derived tasks
 * may override. Subclasses supply the work, the completion test, the provider and the default
 * postpone period.
 */
using System;
using System.Linq;
using System.Threading;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Tasks
{
	internal abstract class DownloadTaskBase : TaskBase, ITagged<DownloadItem>
	{
		/// <summary>
		/// Failure count kept across Execute calls on this task. Network and general failures both
		/// add to it, so two network errors followed by any other exception reach the limit of 3
		/// and cancel the task.
		/// </summary>
		private Int32 trials;
		protected readonly DownloadItem item;
		protected DownloadTaskBase(TaskPriority priority, DownloadItem item)
			: base(priority)
		{
			this.item = item;
		}
		protected abstract Guid GetProvider();
		protected abstract TimeSpan GetDefaultPostponePeriod();
		protected override TaskPriority GetPriority()
		{
			// Higher maps to Highest, and High and Low map to themselves; any other value, or a
			// null item, falls back to the base priority.
			if (item != null)
			{
				switch (item.Priority)
				{
					case MDownloader.Engine.Common.DownloadPriority.Higher:
						{
							return TaskPriority.Highest;
						}
					case MDownloader.Engine.Common.DownloadPriority.High:
						{
							return TaskPriority.High;
						}
					case MDownloader.Engine.Common.DownloadPriority.Low:
						{
							return TaskPriority.Low;
						}
				}
			}
			return base.GetPriority();
		}
		public sealed override void Execute(IDownloaderCallback environment, ITaskSchedulerContext scheduler)
		{
			try
			{
				// Exceptions thrown by the handlers of this inner try, and WebExceptions it
				// rethrows, reach the outer catches below.
				try
				{
					this.OnStarting(environment);
					this.OnExecute(environment);
					// A partial completion completes the task but keeps its family. Full
					// completion also removes the family and takes precedence when both hold.
					if (this.IsCompleted())
					{
						scheduler.Complete(this);
						scheduler.RemoveFamily(this);
						this.OnComplete(environment);
					}
					else if (this.IsPartiallyCompleted())
					{
						scheduler.Complete(this);
						this.OnComplete(environment);
					}
				}
				catch (MDownloader.Hostings.Exceptions.NotFoundException)
				{
					scheduler.Cancel(this);
					OnNotFound(environment);
				}
				catch (MDownloader.Hostings.Exceptions.BadPasscodeException)
				{
					scheduler.Postpone(this, TimeSpan.FromSeconds(10));
					OnBadPasscode(environment);
				}
				catch (MDownloader.Hostings.Exceptions.PostponeException ex)
				{
					TimeSpan period = GetDefaultPostponePeriod();
					// A postpone time carried by the exception, in seconds, overrides the task's
					// default period.
					if (ex.IsPostponeTimeDefined())
						period = TimeSpan.FromSeconds(ex.GetPostponeTime());
					// Goes through the virtual Postpone, which by default delays the whole
					// isolation family rather than this task alone.
					Postpone(scheduler, period);
					OnPostponed(environment, period);
				}
				catch (Html.Downloader.Engine.Tasks.Exceptions.ResumptionRequiredException ex)
				{
					scheduler.Postpone(this, TimeSpan.FromSeconds(30));
					if (!ex.CanBeResumed)
						OnResumptionRequired(environment);
				}
				catch (Html.Downloader.Engine.Tasks.Exceptions.IncompatibleSourceException)
				{
					scheduler.Cancel(this);
					OnIncompatibleSource(environment);
				}
				catch (MDownloader.Hostings.Exceptions.TemporarilyUnavailableException)
				{
					scheduler.Postpone(this, TimeSpan.FromMinutes(5));
					OnPostponed(environment, TimeSpan.FromMinutes(5));
				}
				catch (System.Net.WebException ex)
				{
					// Only timeouts are handled here; other WebExceptions are rethrown to the
					// outer handler that counts trials.
					if (ex.Status == System.Net.WebExceptionStatus.Timeout)
					{
						scheduler.Postpone(this, TimeSpan.FromMinutes(2));
						OnPostponed(environment, TimeSpan.FromMinutes(2));
					}
					else
						throw;
				}
			}
			catch (System.IO.IOException ex)
			{
				scheduler.Postpone(this, TimeSpan.FromMinutes(1));
				OnFailure(environment, ex);
				OnPostponed(environment, TimeSpan.FromMinutes(1));
			}
			catch (ThreadAbortException)
			{
				OnAbort(environment);
				// OnAbort runs first, then the abort continues and ends the thread.
				throw;
			}
			catch (TimeoutException)
			{
				scheduler.Postpone(this, TimeSpan.FromMinutes(2));
				OnPostponed(environment, TimeSpan.FromMinutes(2));
			}
			catch (System.Net.WebException ex)
			{
				trials++;
				if (trials >= 10)
				{
					scheduler.Cancel(this);
					OnCancelled(environment, ex, trials);
				}
				else
				{
					scheduler.Postpone(Provider, TimeSpan.FromSeconds(10));
					// The delay doubles per trial: 15 s after the first failure, 30 s after the
					// second and 60 s after the third, up to 3840 s after the ninth, before the
					// tenth cancels. The provider is also held back for 10 s.
					scheduler.Postpone(this, TimeSpan.FromSeconds(15 * Math.Pow(2, trials - 1)));
					OnPostponed(environment, TimeSpan.FromSeconds(15 * Math.Pow(2, trials - 1)));
				}
			}
			catch (Exception ex)
			{
				trials++;
				OnFailure(environment, ex);
				Analytics.RegisterException(ex, String.Join("|", item.GetSources()
					.Select(x => x.Location.ToString())
					.ToArray()));
				if (trials >= 3)
				{
					scheduler.Cancel(this);
					OnCancelled(environment, ex, trials);
				}
				else
				{
					scheduler.Postpone(this, TimeSpan.FromMinutes(1));
					OnPostponed(environment, TimeSpan.FromMinutes(1));
				}
			}
		}
		protected abstract void OnExecute(IDownloaderCallback environment);
		protected abstract Boolean IsCompleted();
		protected virtual Boolean IsPartiallyCompleted()
		{
			return false;
		}
		protected virtual void OnStarting(IDownloaderCallback environment)
		{
		}
		protected virtual void OnComplete(IDownloaderCallback environment)
		{
		}
		protected virtual void OnNotFound(IDownloaderCallback environment)
		{
		}
		protected virtual void OnBadPasscode(IDownloaderCallback environment)
		{
		}
		protected virtual void OnPostponed(IDownloaderCallback environment, TimeSpan period)
		{
		}
		protected virtual void OnAbort(IDownloaderCallback environment)
		{
		}
		protected virtual void OnFailure(IDownloaderCallback environment, Exception ex)
		{
		}
		protected virtual void OnCancelled(IDownloaderCallback environment, Exception ex, Int32 trials)
		{
		}
		protected virtual void OnIncompatibleSource(IDownloaderCallback environment)
		{
		}
		protected virtual void OnResumptionRequired(IDownloaderCallback environment)
		{
		}
		protected virtual void Postpone(ITaskSchedulerContext scheduler, TimeSpan period)
		{
			scheduler.Postpone(this.IsolationFamily, period);
		}
		DownloadItem ITagged<DownloadItem>.Tag
		{
			get
			{
				return item;
			}
		}
	}
}
