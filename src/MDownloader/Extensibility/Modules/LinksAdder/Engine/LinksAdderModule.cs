/*
 * Turns free text or a web page into classified links, analyzes them into recognized resources and
 * queues those resources for download, all through the engine context handed to Start. Links flow
 * from FindLinksInText or FindLinksAtPage into Recognize and then into Queue, and
 * QuickParseAndQueue runs that whole chain on a thread-pool thread with autostart on. Start must
 * run before any other call, because every step reads the shared context field, and ShutDown
 * clears that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Core.Helpers;

namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    sealed class LinksAdderModule : IModule
    {
        private IEngineContext context;

        public void Start(IEngineContext context)
        {
            this.context = context;
        }

        public void ShutDown()
        {
            this.context = null;
        }

        public ClassifiedLink[] FindLinksInText(string text)
        {
            // Every link found in the text is classified by the context, and links for which no
            // provider claims them (null) are dropped.
            var links = from e in (from link in TextHelper.FindLinks(text)
                                   select new
                                   {
                                       link,
                                       provider = this.context.Classify(link)
                                   })
                        where e.provider != null
                        select new ClassifiedLink(e.link, e.provider);
            return links.ToArray();
        }

        public ClassifiedLink[] FindLinksAtPage(string uri)
        {
            // A new browser is created for each call and is used only to fetch and scan this one
            // page.
            var browser = this.context.CreateBrowser();
            var links = from e in (from link in PageHelper.FindLinks(browser, uri)
                                   select new
                                   {
                                       link,
                                       provider = this.context.Classify(link)
                                   })
                        where e.provider != null
                        select new ClassifiedLink(e.link, e.provider);
            return links.ToArray();
        }

        public ILinkInfo[] Recognize(ClassifiedLink[] links)
        {
            // The list is sized to the input count, but it can end up shorter, because links whose
            // analysis throws are never added.
            var output = new List<ILinkInfo>(links.Length);
            links.ExecuteAll(
                5,
                x =>
                    {
                        Analyze(x, output);
                    });
            // Analyze also locks this list around each add, so taking the same lock here keeps the
            // copy consistent with those writes.
            lock (output)
            {
                return output.ToArray();
            }
        }

        public void Queue(RecognizedLink[] links, bool autostart)
        {
            foreach (var link in links)
            {
                // Each link becomes its own queue entry, named after its resource and holding that
                // single resource, with no origin information.
                this.context.Queue(new ResourceQueueSpecification(link.Resource.Name, default(string), default(OriginInfo))
                    {
                        Autostart = autostart
                    }, new[] { link.Resource });
            }
        }

        public void QuickParseAndQueue(string text)
        {
            ThreadPool.QueueUserWorkItem(
                x =>
                {
                    QuickParseAndQueueCallback(text);
                });
        }

        private void Analyze(ClassifiedLink link, IList<ILinkInfo> output)
        {
            try
            {
                // A null result means the provider could not resolve the link, and an exception
                // means the link is skipped entirely.
                var result = this.context.Analyze(link.Provider, link.Location);
                lock (output)
                {
                    if (result != null)
                    {
                        output.Add(new RecognizedLink(result, link));
                    }
                    else
                    {
                        // An unresolved link is still reported, but marked Removed, so callers can
                        // show it while filtering it out of queueing.
                        link.Status = LinkStatus.Removed;
                        output.Add(link);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// All errors are swallowed because this runs on a pool thread, where an unhandled
        /// exception would otherwise end the process.
        /// </summary>
        private void QuickParseAndQueueCallback(string text)
        {
            try
            {
                var links = FindLinksInText(text);
                var recognized = Recognize(links);
                // Only RecognizedLink entries pass, since they always report Working, while
                // Removed ClassifiedLink entries are excluded by both filters.
                var linksToAdd = recognized.Where(x => x.Status == LinkStatus.Working).OfType<RecognizedLink>().ToArray();
                Queue(linksToAdd, true);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Pairs an analyzed resource with the classified link it came from, keeping the source link's
    /// Id so both share one identity.
    /// </summary>
    public sealed class RecognizedLink : ILinkInfo
    {
        private readonly Resource resource;
        private readonly ClassifiedLink source;

        public RecognizedLink(Resource resource, ClassifiedLink source)
        {
            this.resource = resource;
            this.source = source;
        }

        public Guid Id
        {
            get
            {
                return this.source.Id;
            }
        }

        public Resource Resource
        {
            get
            {
                return this.resource;
            }
        }

        public ClassifiedLink Source
        {
            get
            {
                return this.source;
            }
        }

        #region Implementation of ILinkInfo

        string ILinkInfo.Name
        {
            get
            {
                return this.resource.Name;
            }
        }

        DataSize ILinkInfo.Size
        {
            get
            {
                return this.resource.Size;
            }
        }

        string ILinkInfo.Location
        {
            get
            {
                return this.resource.Location.ToString();
            }
        }

        string ILinkInfo.Provider
        {
            get
            {
                return this.source.Provider.Name;
            }
        }

        LinkStatus ILinkInfo.Status
        {
            get
            {
                // A recognized link always counts as working, and QuickParseAndQueueCallback
                // relies on this to select what to queue.
                return LinkStatus.Working;
            }
        }

        #endregion
    }
}
