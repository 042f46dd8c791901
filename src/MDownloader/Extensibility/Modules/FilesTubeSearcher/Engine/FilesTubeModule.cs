/*
 * Connects the FilesTube search engine to the host application. It keeps one lazily built
 * FilesTubeQueryEngine, made by a factory that Start and SetEngineParameters replace. Search,
 * Extend and Filter all go through that one shared engine. Analyze marks entries as analyzing and
 * hands them to worker callbacks. Each callback records its thread in a shared table, so a
 * duplicate entry is skipped and ShutDown can abort the threads still running. Failures are
 * reported through the ExceptionOccured event, and QueueResources passes chosen resources to the
 * host queue under a keyword taken from the entry title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Html.Engine.Browsing;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Extensions;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Core;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    internal sealed class FilesTubeModule : IModule, IExceptionHandler
    {
        private FilesTubeQueryEngine engine;
        private IEngineContext context;
        /// <summary>
        /// Builds the engine on demand. It is replaced whenever the parameters change, so the next
        /// GetEngine call uses the new settings.
        /// </summary>
        private Func<FilesTubeQueryEngine> factory;

        /// <summary>
        /// Maps each entry to the thread analyzing it. Access goes through lock on this dictionary,
        /// and ShutDown sets it to null.
        /// </summary>
        private Dictionary<FilesTubeEntry, Thread> threads = new Dictionary<FilesTubeEntry, Thread>();
        private EventHandler<ExceptionEventArgs> moduleExceptionOccured;

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Start(IEngineContext context)
        {
            this.context = context;
            // A factory set by an earlier SetEngineParameters call is kept, so calling Start
            // afterwards does not reset the key, limit or caching.
            if (factory == null && engine == null)
            {
                factory = () => new FilesTubeQueryEngine(context.CreateBrowser());
            }
        }

        public void ShutDown()
        {
            lock (threads)
            {
                foreach (Thread thread in threads.Values)
                {
                    thread.Abort();
                }
                // Analysis callbacks check for null before deregistering, because this dictionary
                // can disappear while they finish.
                threads = null;
            }
            this.context = null;
        }

        public event EventHandler<ExceptionEventArgs> ExceptionOccured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { moduleExceptionOccured += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { moduleExceptionOccured -= value; }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetEngineParameters(string key, int limit, bool caching)
        {
            if (string.IsNullOrEmpty(key))
            {
                factory 
                    = () => new FilesTubeQueryEngine(context.CreateBrowser(), limit, caching);
            }
            else
            {
                factory 
                    = () => new FilesTubeQueryEngine(context.CreateBrowser(), limit, caching, key);
            }
            // Dropping the engine also drops its entry cache, so the next search starts fresh with
            // the new parameters.
            this.engine = null;
        }

        public bool VerifyKey(string key)
        {
            try
            {
                // A throwaway engine with limit 1 and no caching keeps the probe to a single page
                // request.
                FilesTubeQueryEngine engine 
                    = new FilesTubeQueryEngine(context.CreateBrowser(), 1, false, key);
                engine.Execute(new FilesTubeQuery("MDownloader", null, null));
                return true;
            }
            catch (FilesTubeException)
            {
                return false;
            }
        }

        public FilesTubeResult Search(FilesTubeQuery query)
        {
            try
            {
                return GetEngine().Execute(query);
            }
            catch (Exception ex)
            {
                // The query text becomes the event context, and the rethrow still lets the caller
                // see the failure.
                OnExceptionOccured(ex, query.QueryString);
                throw;
            }
        }

        public FilesTubeResult Extend(FilesTubeQuery query, FilesTubeResult previous)
        {
            return GetEngine().Extend(query, previous);
        }

        public FilesTubeEntry[] Filter(string query, FilesTubeEntry[] entries)
        {
            return GetEngine().Filter(query, entries);
        }

        public void Analyze(FilesTubeEntry[] entries)
        {
            foreach (FilesTubeEntry entry in entries)
            {
                // The flag is set right away, before any worker runs; OnAnalyze clears it in its
                // finally block.
                entry.State |= FilesTubeEntryState.Analyzing;
            }
            entries.QueueAll(5, x => OnAnalyze(x));
        }

        public void QueueResources(FilesTubeEntry entry, Resource[] resources)
        {
            foreach (Resource resource in resources)
            {
                // Example: a title of "movie.part01.rar" yields the keyword "movie" for every
                // resource queued here.
                string keyword = GetKeywordFromTitle(entry.Title);
                OriginInfo originInfo = new OriginInfo("FilesTube", entry.Title, new[] { keyword });
                ResourceQueueSpecification specification 
                    = new ResourceQueueSpecification(resource.Name, keyword, originInfo);
                context.Queue(specification, new[] { resource });
            }
        }

        #region Private - Engine Helpers

        [MethodImpl(MethodImplOptions.Synchronized)]
        private FilesTubeQueryEngine GetEngine()
        {
            // Requires Start or SetEngineParameters to have set the factory first. The
            // Synchronized attribute ensures concurrent callers build and share a single engine.
            if (engine == null)
            {
                engine = factory();
            }
            return engine;
        }

        private string GetKeywordFromTitle(string title)
        {
            // By extension
            if (Path.HasExtension(title) && Path.GetExtension(title).Length == 4)
            {
                title = Path.GetFileNameWithoutExtension(title);
            }

            // By segmentation
            if (Regex.Match(title, @"\.part[0-9]{1,2}$", RegexOptions.IgnoreCase).Success)
            {
                title = Path.GetFileNameWithoutExtension(title);
            }

            return title;
        }

        #endregion

        #region Private - OnAnalyze

        [ExceptionHandled]
        private void OnAnalyze(FilesTubeEntry entry)
        {
            // The field is copied once, so a concurrent ShutDown cannot null it partway through
            // this run; a null here means the module has already shut down.
            IEngineContext context = this.context;
            if (context == null)
            {
                return;
            }

            #region Abort & Abort Handling

            lock (threads)
            {
                // An entry that another thread is already analyzing is skipped, and that thread's
                // finally block clears the Analyzing flag.
                if (threads.ContainsKey(entry))
                {
                    return;
                }
                threads.Add(entry, Thread.CurrentThread);
            }

            #endregion

            IBrowser browser = context.CreateBrowser();
            FilesTubeDetailsReader reader = new FilesTubeDetailsReader(browser);
            try
            {
                reader.Read(entry);

                // Only links the host can classify move on to analysis. Links whose analysis
                // returns null are also dropped.
                var analysisQuery
                    = from link in entry.GetLinks()
                      let provider = context.Classify(new Uri(link))
                      where provider != null
                      select new { link, provider };

                var sources
                    = from a in analysisQuery
                      let source = context.Analyze(a.provider, new Uri(a.link))
                      where source != null
                      select new { a.link, source, a.provider };

                // ToArray runs classification and analysis to completion before the entry is
                // changed. When several links succeed, the provider from the last one is the one
                // left on the entry.
                foreach (var source in sources.ToArray())
                {
                    entry.Provider = source.provider;
                    entry.PromoteLink(source.link, source.source);
                }
                entry.State |= FilesTubeEntryState.Files;

                // An entry with no usable source after analysis is marked Removed, in addition to
                // Files.
                if (entry.GetSources().Length == 0)
                {
                    entry.State |= FilesTubeEntryState.Removed;
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                OnExceptionOccured(ex, entry.Location.ToString());
            }
            finally
            {
                entry.State &= ~FilesTubeEntryState.Analyzing;

                if (threads != null)
                {
                    lock (threads)
                    {
                        threads.Remove(entry);
                    }
                }
            }
        }

        /// <summary>
        /// The event is raised with a null sender, and the context string identifies the query or
        /// entry that failed.
        /// </summary>
        private void OnExceptionOccured(Exception ex, string context)
        {
            if (moduleExceptionOccured != null)
            {
                moduleExceptionOccured(null, new ExceptionEventArgs(ex, context));
            }
        }

        void IExceptionHandler.Handle(Exception ex)
        {
            // Exceptions passed in through IExceptionHandler reach the same event, with an empty
            // context.
            OnExceptionOccured(ex, string.Empty);
        }

        #endregion
    }
}
