/*
 * A common base for upload tasks. It fixes their scheduling traits (background importance, free
 * isolation, the item's id as task family), and its sealed Execute turns the outcome of the
 * subclass's OnExecute into a scheduler decision. Success completes the task. IOException
 * postpones it, and an authentication failure cancels it outright. Web and other errors count
 * trials and cancel on the third. The virtual On hooks are empty here and let subclasses log each
 * outcome.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Html.Downloader.Properties;
using MDownloader.Hostings.Common;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Downloader;
using Draridex.Commons.Logging;
using Html.Downloader.Engine;

namespace Html.Downloader.Engine.Tasks
{
	internal abstract class UploadTaskBase : TaskBase, ITagged<UploadItem>
	{
		/// <summary>
		/// The failure count for this instance, shared by the WebException and general branches;
		/// IOException and authentication failures never raise it.
		/// </summary>
		private int trials;
		protected readonly UploadItem item;

		protected UploadTaskBase(TaskPriority priority, UploadItem item)
			: base(priority)
		{
			this.item = item;
		}

		protected override TaskImportance GetImportance()
		{
			return TaskImportance.Background;
		}

		protected override TaskIsolation GetIsolation()
		{
			return TaskIsolation.Free;
		}

		/// <summary>
		/// Guid.Empty by default. UploadContentTask returns the item id instead, which decides what
		/// the protocol-error postponement below targets.
		/// </summary>
		protected override Guid GetIsolationFamily()
		{
			return Guid.Empty;
		}

		protected override Guid GetTaskFamily()
		{
			return this.item.Id;
		}

		protected virtual void OnStarting(IDownloaderCallback environment)
		{
		}

		protected virtual void OnComplete(IDownloaderCallback environment)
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

		protected virtual void OnCancelled(IDownloaderCallback environment, Exception ex, int trials)
		{
		}

		protected virtual void OnAuthenticationFailure(IDownloaderCallback environment, string username)
		{
		}

		/// <summary>
		/// Runs OnStarting, then OnExecute, then scheduler.Complete before OnComplete. An exception
		/// anywhere in this sequence skips the remaining steps and is routed to exactly one catch
		/// below.
		/// </summary>
		public sealed override void Execute(IDownloaderCallback environment, ITaskSchedulerContext scheduler)
		{
			try
			{
				this.OnStarting(environment);
				this.OnExecute(environment);
				scheduler.Complete(this);
				this.OnComplete(environment);
			}
			catch (IOException ex)
			{
				// IOException postpones only this task, for one minute, without counting a trial,
				// so it can repeat indefinitely without cancelling.
				scheduler.Postpone(this, TimeSpan.FromMinutes(1));
				this.OnFailure(environment, ex);
				this.OnPostponed(environment, TimeSpan.FromMinutes(1));
			}
			catch (ThreadAbortException)
			{
				// A thread abort is reported through OnAbort and rethrown; it neither counts as a
				// trial nor reaches the general catch.
				this.OnAbort(environment);
				throw;
			}
			catch (MDownloader.Hostings.Exceptions.AuthenticationException ex)
			{
				// Bad credentials cancel the task at once with no retry, and the hook receives the
				// rejected username.
				scheduler.Cancel(this);
				this.OnAuthenticationFailure(environment, ex.Username);
			}
			catch (WebException ex)
			{
				this.trials++;

				// For example, the first and second counted failures (trials 1 and 2) postpone,
				// and the third (trials 3) cancels.
				if (this.trials >= 3)
				{
					scheduler.Cancel(this);
					this.OnCancelled(environment, ex, this.trials);
				}
				else
				{
					if (ex.Status == WebExceptionStatus.ProtocolError)
					{
						// A protocol error postpones the whole isolation family for ten minutes;
						// other web errors postpone only this task, for three minutes.
						scheduler.Postpone(this.IsolationFamily, TimeSpan.FromMinutes(10));
						this.OnFailure(environment, ex);
						this.OnPostponed(environment, TimeSpan.FromMinutes(10));
					}
					else
					{
						scheduler.Postpone(this, TimeSpan.FromMinutes(3));
						this.OnFailure(environment, ex);
						this.OnPostponed(environment, TimeSpan.FromMinutes(3));
					}
				}
			}
			catch (Exception ex)
			{
				this.trials++;
				if (this.trials >= 3)
				{
					scheduler.Cancel(this);
					this.OnCancelled(environment, ex, this.trials);
				}
				else
				{
					// Any other exception postpones this task for one minute until the third
					// counted trial.
					scheduler.Postpone(this, TimeSpan.FromMinutes(1));
					this.OnFailure(environment, ex);
					this.OnPostponed(environment, TimeSpan.FromMinutes(1));
				}
			}
		}

		/// <summary>
		/// The subclass's actual work; the exception it throws, if any, selects one of the branches
		/// in Execute.
		/// </summary>
		protected abstract void OnExecute(IDownloaderCallback environment);

		UploadItem ITagged<UploadItem>.Tag
		{
			get { return this.item; }
		}
	}
}
