/*
 * Downloads one remote resource of a DownloadItem into the item's shared output, writing bytes at
 * a resume offset. OnExecute asks CreateResumption for an IResumptionInfoFactory that claims a
 * range of the item output, and GetData hands that factory to the hostings gateway. The returned
 * offset and data size are checked against the item size before ReadStream copies the stream into
 * the output. On failure the output is cleaned up: timeouts become postponements, and incompatible
 * or missing sources update the resource status. The three factories differ in when and how they
 * claim a range, and each one releases its claimed range in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Html.Downloader.Engine.Tasks.Exceptions;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Logging;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;
using TaskPriority = Draridex.Commons.Downloader.Scheduler.TaskPriority;

namespace Html.Downloader.Engine.Tasks
{
    /// <summary>
    /// Represents task for downloading content from remote part to local.
    /// </summary>
    class DownloadContentTask
        : DownloadTaskBase,
        ITagged<IHostingInfo>, ITagged<ItemResource>
    {
        #region Nested Types

        /// <summary>
        /// Represents structure that allows resuming downloadings.
        /// </summary>
        internal sealed class RetrievableSource
            : IRetrievable
        {
            #region Properties

            public Guid Id { get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Set from the resource's provider id in GetData, next to the item's id and name and
            /// the resource's location.
            /// </summary>
            public Guid Provider { get; set; }

            public Uri Link { get; set; }

            #endregion
        }

        /// <summary>
        /// Represents factory attached to item output.
        /// </summary>
        sealed class PredefinedResmptionFactory
            : IResumptionInfoFactory
        {
            #region Fields

            readonly DownloadItem item;

            /// <summary>
            /// Range of the item output claimed in the constructor; it stays reserved until Dispose
            /// removes it.
            /// </summary>
            ItemOutputRange part;

            #endregion

            #region Ctors

            /// <summary>
            /// Claims the range at once. The item's byte count is passed only when its size mode is
            /// Exact, and a non-resumable caller gets Beginning mode. If nothing can be claimed,
            /// ResumptionRequiredException is thrown before the gateway is ever contacted, because
            /// OnExecute builds the factory ahead of GetData.
            /// </summary>
            public PredefinedResmptionFactory(DownloadItem item, bool resumable, int weight)
            {
                this.item = item;
                part = item.Output.GetPartToDownload(item.Size.Mode == DataSizeMode.Exact ? (long?)item.Size.GetBytes().Value : null, resumable ? ItemOutputMode.Any : ItemOutputMode.Beginning, weight);
                if (part == null)
                    throw new ResumptionRequiredException();
            }

            #endregion

            #region IResumptionInfoFactory implementation

            /// <summary>
            /// The start of the claimed range becomes the resume offset. A null end leaves the
            /// range open to the end of the data.
            /// </summary>
            public ResumptionInfo GetResumptionInfo()
            {
                return new ResumptionInfo(part.Start, null);
            }

            /// <summary>
            /// Returns the claimed range to the output, whether or not anything was written into
            /// it.
            /// </summary>
            public void Dispose()
            {
                if (part != null)
                    item.Output.RemovePart(part);
            }
            #endregion
        }

        /// <summary>
        /// Represents factory attached to item output.
        /// </summary>
        sealed class LastMinuteResumptionFactory
            : IResumptionInfoFactory
        {
            #region Fields

            readonly DownloadItem item;

            ItemOutputRange part;

            /// <summary>
            /// Makes GetPartToDownload run only once. If that single claim returned null, every
            /// later call throws PostponeException without trying again.
            /// </summary>
            bool generated;

            bool resumable;

            int weight;

            #endregion

            #region Ctors

            public LastMinuteResumptionFactory(DownloadItem item, bool resumable, int weight)
            {
                this.item = item;
                this.resumable = resumable;
                this.weight = weight;
            }

            #endregion

            #region IResumptionInfoFactory implementation

            /// <summary>
            /// Claims lazily on the first call, in Any mode when constructed as resumable. Repeated
            /// calls return the same start, so the gateway and OnExecute both see one offset.
            /// </summary>
            public ResumptionInfo GetResumptionInfo()
            {
                if (!generated)
                {
                    generated = true;
                    part = item.Output.GetPartToDownload(item.Size.Mode == DataSizeMode.Exact ? (long?)item.Size.GetBytes().Value : null, resumable ? ItemOutputMode.Any : ItemOutputMode.Beginning, weight);
                }
                if (part == null)
                    throw new PostponeException(50);
                return new ResumptionInfo(part.Start, null);
            }

            public void Dispose()
            {
                if (part != null)
                    item.Output.RemovePart(part);
            }
            #endregion
        }

        /// <summary>
        /// Represents factory attached to item output.
        /// </summary>
        sealed class EndEaterResumptionFactory
            : IResumptionInfoFactory
        {
            #region Fields

            /// <summary>
            /// Stays null until a claim succeeds. Unlike LastMinuteResumptionFactory, each call
            /// retries the claim while nothing is held.
            /// </summary>
            ItemOutputRange part;

            readonly DownloadItem item;

            readonly int weight;

            #endregion

            #region Ctors

            public EndEaterResumptionFactory(DownloadItem item, int weight)
            {
                this.item = item;
                this.weight = weight;
            }

            #endregion

            #region IResumptionInfoFactory implementation

            /// <summary>
            /// Claims in End mode and reads the item size through Value, so the size must be known.
            /// CreateResumption only picks this factory when that size is greater than zero.
            /// </summary>
            public ResumptionInfo GetResumptionInfo()
            {
                if (part == null)
                    part = item.Output.GetPartToDownload(item.Size.GetBytes().Value, ItemOutputMode.End, weight);
                if (part == null)
                    throw new PostponeException(50);

                return new ResumptionInfo(part.Start, null);
            }

            public void Dispose()
            {
                if (part != null)
                    item.Output.RemovePart(part);
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Identifies task.
        /// </summary>
        protected readonly Guid id;

        /// <summary>
        /// Identifies source assigned to task.
        /// </summary>
        protected readonly ItemResource resource;

        /// <summary>
        /// Hosting serving this resource. It supplies the task name, log tag, postpone period,
        /// resume capability and the nominal speed used as the claim weight.
        /// </summary>
        protected readonly IHostingInfo provider;

        /// <summary>
        /// Log source tagged with provider, item and task identity, shared by every log call of
        /// this task.
        /// </summary>
        readonly LogSource tag;

        /// <summary>
        /// Current phase: Initializing while preparing, Downloading while reading the stream, and
        /// Waiting once OnExecute exits by any path.
        /// </summary>
        TaskPoint status;

        #endregion

        #region Ctors

        public DownloadContentTask(DownloadItem item, ItemResource resource, IHostingInfo provider)
            : base(TaskPriority.Normal, item)
        {
            // A fresh id per instance keeps log entries of different tasks on the same item apart.
            id = Guid.NewGuid();
            this.resource = resource;
            this.provider = provider;
            tag = Source.Tag(new LogTag(this.provider.Id.ToString(), this.provider.Name), new LogTag(this.item.Id.ToString(), this.item.Name), new LogTag(id.ToString(), @"Task: Download content"));
        }

        #endregion

        #region Overrided methods

        /// <summary>
        /// Gets name of task.
        /// </summary>
        /// <returns>Name.</returns>
        protected override string GetTaskName()
        {
            return provider.Name;
        }

        /// <summary>
        /// Gets priority.
        /// </summary>
        /// <returns>Priority.</returns>
        protected override TaskImportance GetImportance()
        {
            return TaskImportance.Normal;
        }

        /// <summary>
        /// Gets isolation.
        /// </summary>
        protected override TaskIsolation GetIsolation()
        {
            return TaskIsolation.Exclusive;
        }

        /// <summary>
        /// Groups isolation by the resource's provider id rather than by task or item.
        /// </summary>
        protected override Guid GetIsolationFamily()
        {
            return resource.Provider;
        }

        /// <summary>
        /// Every task created for the same item shares this family.
        /// </summary>
        protected override Guid GetTaskFamily()
        {
            return item.Id;
        }

        protected override Guid GetProvider()
        {
            return resource.Provider;
        }

        protected override TimeSpan GetDefaultPostponePeriod()
        {
            return provider.DefaultPostponeTime;
        }

        /// <summary>
        /// Done either when the item is already finished, or when its size is exact and the output
        /// reports that byte count as covered.
        /// </summary>
        protected override bool IsCompleted()
        {
            return (item.Status == DownloadStatus.Finished || item.Size.Mode == DataSizeMode.Exact && item.Output.IsCompleted(item.Size.GetBytes().Value));
        }

        /// <summary>
        /// Gets data from source.
        /// </summary>
        protected virtual ResourceData GetData(IHostingsService gateway, IResumptionInfoFactory resumption)
        {
            // Wraps item and resource identity into the IRetrievable the gateway expects.
            var source = new RetrievableSource
            {
                Id =  item.Id,
                Name = item.Name,
                Link = resource.Location,
                Provider = resource.Provider
            };
            // The resumption factory goes into the specification, so the gateway can read the
            // offset from the range this task has claimed.
            return gateway.GetResourceData(source, new DownloadSpecification(null, resumption));
        }

        /// <summary>
        /// Picks the factory, passing weight through to GetPartToDownload. For Megaupload or
        /// Uploading with a known positive size, an output that lacks its ending, and a working
        /// Rapidshare source, this task takes the end of the file in End mode. Otherwise the choice
        /// follows the host's resume support.
        /// </summary>
        IResumptionInfoFactory CreateResumption(int weight)
        {
            if (provider.Id == ProviderInfo.Megaupload || provider.Id == ProviderInfo.Uploading)
            {
                var size = item.Size.GetBytes();
                if (size != null && size.Value > 0)
                {
                    if (!item.Output.HasEnding(size.Value))
                    {
                        var sources = item.GetSources().Where(source => source.Status == ResourceStatus.Working).Where(source => source.Provider == ProviderInfo.Rapidshare);
                        if (sources.Any())
                            return new EndEaterResumptionFactory(item, weight);
                    }
                }
            }

            // Hosts without resuming claim a range at once that must start at 0 (Beginning mode);
            // resuming hosts claim any range only when the offset is first asked for.
            if (!provider.Operations.IsResumingSupported())
            {
                return new PredefinedResmptionFactory(item, false, weight);
            }
            else
            {
                return new LastMinuteResumptionFactory(item, true, weight);
            }
        }

        /// <summary>
        /// Command executed by worker.
        /// </summary>
        /// <param name="environment">An interface that gives access to environment of scheduler.</param>
        protected override void OnExecute(IDownloaderCallback environment)
        {
            // Set before any work; the finally block resets it to Waiting.
            status = TaskPoint.Initializing;
            try
            {
                try
                {
                    var gateway = environment.GetGateway();
                    var resumable = provider.Operations.IsResumingSupported();
                    // A non-resumable host can only serve from offset 0, which is useless once the
                    // output already has its beginning.
                    if (item.Output.HasBeginning() && !resumable)
                    {
                        // Joins the item's working sources with the gateway's providers by id.
                        // CanBeResumed is true when any of them supports resuming.
                        var hostings = item.GetSources().Where(source => source.Status == ResourceStatus.Working).Join(gateway.GetAvailableProviders(), source => source.Provider, provider => provider.Id, (source, provider) => new { source, provider }).Where(e => e.provider.Operations.IsResumingSupported());
                        throw new ResumptionRequiredException { CanBeResumed = hostings.Select(e => e.source).Any() };
                    }
                    else
                    {
                        // Weight is nominal speed divided by 1000; for example, 250000 bytes per
                        // second gives 250.
                        var resumption = CreateResumption(Convert.ToInt32(provider.NominalSpeed.Bytes / 1000));
                        // Nested usings dispose the data first, then the factory, which releases
                        // its claimed range.
                        using (resumption as IDisposable)
                        using (var data = GetData(gateway, resumption))
                        {
                            // Read after GetData; for the lazy factories this claims the range if
                            // the gateway has not already done so.
                            var progress = resumption.GetResumptionInfo();
                            // A full download from zero: data.Size is the whole file. For example,
                            // an exact item size of 1000 with data.Size 900 marks the source
                            // incompatible, while a match (or a non-exact item size) stores the
                            // size on the resource.
                            if (progress.Start == 0 && progress.End == null)
                            {
                                var size = new DataSize(DataSizeMode.Exact, data.Size);
                                if (item.Size.Mode == DataSizeMode.Exact && size.GetBytes() != item.Size.GetBytes())
                                    throw new IncompatibleSourceException();
                                else
                                    resource.Size = size;
                            }
                            else if (progress.Start > 0 && item.Size.GetBytes() == data.Size)
                            {
                                throw new ResumptionRequiredException();
                            }
                            else if (item.Size.GetBytes() != progress.Start + data.Size)
                            {
                                throw new IncompatibleSourceException();
                            }
                            else if (resource.Size.GetBytes() == null)
                            {
                                // Adopts the item size when the resource has none recorded yet.
                                resource.Size = item.Size;
                            }
                            environment.Log(tag, LogLevel.Info, string.Format(@"Downloading {0} bytes; start={1}; end={2} ...", data.Size, progress.Start, progress.End));
                            using (var input = data.OpenStream())
                            {
                                // Downloading covers only the stream read; the size checks above
                                // still count as Initializing.
                                status = TaskPoint.Downloading;
                                ReadStream(input, progress.Start);
                            }
                            environment.Log(tag, LogLevel.Info, @"Downloading completed.");
                        }
                    }
                }
                catch
                {
                    item.Output.CleanUp();
                    throw;
                }
            }
            catch (MDownloader.Hostings.Exceptions.TimeoutException)
            {
                // A hosting timeout becomes a postponement instead of a failure.
                throw new PostponeException(60);
            }
            catch (IncompatibleSourceException ex)
            {
                // Marks the source unusable for this item and reports the exception to Analytics
                // before rethrowing.
                resource.Status = ResourceStatus.Incompatible;
                Analytics.RegisterException(ex, String.Empty);
                throw;
            }
            catch (NotFoundException)
            {
                // The host no longer has the file, so the resource is marked Removed.
                resource.Status = ResourceStatus.Removed;
                throw;
            }
            finally
            {
                status = TaskPoint.Waiting;
            }
        }

        /// <summary>
        /// Action to perform on task starting.
        /// </summary>
        /// <param name="environment">An interface that gives access to environment of scheduler.</param>
        protected override void OnStarting(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Info, string.Format("Retrieving data from '{0}'; link='{1}'...", provider.Name, resource.Location));
        }

        protected override void OnComplete(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Info, string.Format("Data from '{0}' was successfully retrieved.", provider.Name, resource.Location));
        }

        protected override void OnNotFound(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Warning, string.Format("Resource from '{0}' was not found; link='{1}'.", provider.Name, resource.Location));
        }

        protected override void OnBadPasscode(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Warning, string.Format("Provider '{0}' has not accepted passcode.", provider.Name));
        }

        protected override void OnPostponed(IDownloaderCallback environment, TimeSpan period)
        {
            environment.Log(tag, LogLevel.Info, string.Format("Resource from '{0}' is busy and was postponed; period={2} seconds; link='{1}'.", provider.Name, resource.Location, period.TotalSeconds));
        }

        protected override void OnAbort(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Info, string.Format("Aborting downloading from '{0}'; link='{1}'.", provider.Name, resource.Location));
        }

        protected override void OnFailure(IDownloaderCallback environment, Exception ex)
        {
            environment.Log(tag, LogLevel.Fatal, string.Format("'{0}': Unexpected exception; link='{1}'; message='{2}'.", provider.Name, resource.Location, ex.Message), new LogAttachment("Exception", Encoding.UTF8.GetBytes(ex.StackTrace), "txt"));
        }

        protected override void OnCancelled(IDownloaderCallback environment, Exception ex, int trials)
        {
            environment.Log(tag, LogLevel.Warning, string.Format("'{0}': To many exceptions occurred; trials={1}. Task was cancelled.", provider.Name, trials));
            // After too many failed trials the resource is marked Cancelled as well as logged.
            resource.Status = ResourceStatus.Cancelled;
        }

        protected override void OnResumptionRequired(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Warning, string.Format("File '{0}' can't be downloaded from '{1}'. Provider doesn't support resuming.", item.Name, provider.Name));
        }

        protected override void OnIncompatibleSource(IDownloaderCallback environment)
        {
            environment.Log(tag, LogLevel.Warning, string.Format("File '{0}' can't be downloaded from '{1}'. It is not compatible with other sources.", item.Name, provider.Name));
        }
        #endregion


        #region Helpers

        Stream OpenDestinationStream(string destination, bool resume)
        {
            if (resume)
                return new FileStream(destination, FileMode.Append, FileAccess.Write, FileShare.None, 16384);
            else
                return new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, 16384);
        }

        bool IsChanceToResume(IHostingInfo[] hostings)
        {
            var availableHostings = item.GetSources().Where(source => source.Status != ResourceStatus.Incompatible).Join(hostings, source => source.Provider, hosting => hosting.Id, (source, hosting) => new { source, hosting }).Where(e => e.hosting.Operations.IsResumingSupported()).Select(e => e.hosting);
            return availableHostings.Any();
        }

        /// <summary>
        /// Copies in 128 KB chunks, writing each one at offset plus the bytes already written. For
        /// example, with offset 400 the second chunk lands at 400 + 131072. It stops at end of
        /// stream or when SetData returns Stop.
        /// </summary>
        void ReadStream(Stream stream, long offset)
        {
            var buffer = new byte[128 << 10];
            long counter = 0;
            for (; ; )
            {
                int i = stream.Read(buffer, 0, buffer.Length);
                if (i <= 0)
                    break;
                if (item.Output.SetData(offset + counter, buffer, i) == ItemOutputStatus.Stop)
                    break;
                counter += i;
            }
        }

        #endregion



        #region ITagged<IHostingInfo>, ITagged<ItemResource>

        /// <summary>
        /// Explicit tags let the scheduler read the provider and resource without access to the
        /// task's fields.
        /// </summary>
        IHostingInfo ITagged<IHostingInfo>.Tag
        {
            get { return provider; }
        }

        ItemResource ITagged<ItemResource>.Tag
        {
            get { return resource; }
        }

        #endregion

        /// <summary>
        /// Exposes the phase kept in status, which is updated only by OnExecute.
        /// </summary>
        public TaskPoint Status { get { return status; } }
    }
}
