/*
 * Watches RSS feeds and turns their items into download resources for the host engine. Stored
 * per-channel data is loaded at construction through a versioned serializer, while channel
 * descriptors arrive later through AddChannel; Start hands over the engine context and arms a
 * 60-second timer. Each tick, under the instance lock, first writes any pending changes and then
 * schedules four thread-pool stages in order: fetching due feeds into entries, extracting links
 * from entries, analyzing links into files (optionally queued for download), and re-verifying
 * files. Schedulers mark the items they hand off so later ticks skip them, and workers flag
 * changes for the next tick's write rather than saving directly. ShutDown stops the timer and
 * flushes the pending write.
 */
namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;

    using Html.Engine.Browsing;

    using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
    using Draridex.Commons.Configuration.Updates;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Repository;
    using Draridex.Commons.Repository.Impl;

    using MDownloader.Engine.Common;
    using MDownloader.Extensibility.Common;
    using MDownloader.Extensibility.Core;
    using MDownloader.Extensibility.Core.Helpers;

    /// <summary>
    /// Implements the module, disposal and exception-handler contracts; the handler contract routes
    /// reported failures into the ExceptionOccured event.
    /// </summary>
    internal sealed class RssMonitorModule : IModule, IDisposable, IExceptionHandler
    {
        /// <summary>
        /// Names the embedded XSLT resource that the constructor loads to upgrade stored data from
        /// version 0 to version 1.
        /// </summary>
        private static readonly RepositoryPointcut Data_V0_V1 = new RepositoryPointcut("Data.V0.V1.xslt");

        private readonly RssDataSerializer serializer;

        /// <summary>
        /// One RssData per channel id, loaded from storage and written back by Serialize. It can
        /// hold data for channels that are not currently registered, which UpdateChannels and
        /// UpdateEntries then skip.
        /// </summary>
        private readonly List<RssData> data = new List<RssData>();

        /// <summary>
        /// Channel descriptors registered through AddChannel. Serialize does not write them.
        /// Lookups by Id in QueueFile and in the workers use First, which throws if no descriptor
        /// matches.
        /// </summary>
        private readonly List<RssChannel> channels = new List<RssChannel>();

        /// <summary>
        /// Created stopped in the constructor, armed by Start, stopped by ShutDown and set to null
        /// by Dispose.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Engine services for browsing, queuing and link analysis. Start assigns it and ShutDown
        /// clears it, so it is only usable between the two.
        /// </summary>
        private IEngineContext context;

        /// <summary>
        /// The three delays stay TimeSpan.Zero until their setters run. With a zero channel delay,
        /// every registered feed is due on each tick, since Updated + 0 is earlier than now.
        /// </summary>
        private TimeSpan channelDelay;

        private TimeSpan newEntryDelay;

        private TimeSpan oldEntryDelay;

        /// <summary>
        /// Dirty flag. QueueSerialize sets it and Serialize consumes it, so many changes within one
        /// tick become a single write.
        /// </summary>
        private bool serializationPending;

        public RssMonitorModule(IRepositoryService repository, RepositoryPointcut pointcut)
        {
            // Reads the upgrade stylesheet from this assembly's own resources, separately from the
            // repository handed to the serializer.
            AssemblyRepositoryService res = new AssemblyRepositoryService(GetType().Assembly);

            serializer = new RssDataSerializer(repository, pointcut);
            // Registers a 0-to-1 upgrade and makes 0 the default version and 1 the current one, so
            // older stored data can be brought to the current format on load.
            serializer.AddUpdater(0, 1, new XsltUpdater(res.GetReadStream(Data_V0_V1)));
            serializer.SetDefaultVersion(0);
            serializer.SetCurrentVersion(1);

            // Both due time and period are Infinite, so no tick runs before Start supplies the
            // context that the stages need.
            timer = new Timer(OnTick, null, Timeout.Infinite, Timeout.Infinite);

            // Data is loaded before any channel is added, so AddChannel finds the existing data
            // and creates new RssData only for unknown ids.
            Deserialize();
        }

        public void Start(IEngineContext context)
        {
            this.context = context;

            // The first tick comes after 60 seconds, then one every 60 seconds. Because OnTick is
            // synchronized, a tick that overruns makes the next one wait on the instance lock
            // instead of running alongside it.
            timer.Change(TimeSpan.FromSeconds(60.0), TimeSpan.FromSeconds(60.0));
        }

        public void ShutDown()
        {
            context = null;

            timer.Change(Timeout.Infinite, Timeout.Infinite);

            // Flushes the changes flagged since the last tick. Nothing is written if none are
            // pending.
            Serialize();
        }

        private EventHandler<ExceptionEventArgs> exceptionOccured;

        private EventHandler<RssChannelEventArgs> channelAdded;

        private EventHandler<RssChannelEventArgs> channelChanged;

        private EventHandler<RssChannelEventArgs> channelRemoved;

        /// <summary>
        /// The accessors are synchronized, so subscribing takes the same instance lock as the
        /// public synchronized methods and OnTick.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> ExceptionOccured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                exceptionOccured += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                exceptionOccured -= value;
            }
        }

        public event EventHandler<RssChannelEventArgs> ChannelAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                channelAdded += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                channelAdded -= value;
            }
        }

        public event EventHandler<RssChannelEventArgs> ChannelChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                channelChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                channelChanged -= value;
            }
        }

        public event EventHandler<RssChannelEventArgs> ChannelRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                channelRemoved += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                channelRemoved -= value;
            }
        }

        /// <summary>
        /// Raised on the caller's thread. AddChannel calls it while holding the instance lock.
        /// </summary>
        private void OnChannelAdded(RssChannel channel)
        {
            if (channelAdded != null)
            {
                channelAdded(this, new RssChannelEventArgs(channel));
            }
        }

        /// <summary>
        /// Raised on whichever thread changed the channel's name, description or location.
        /// </summary>
        private void OnChannelChanged(RssChannel channel)
        {
            if (channelChanged != null)
            {
                channelChanged(this, new RssChannelEventArgs(channel));
            }
        }

        private void OnChannelRemoved(RssChannel channel)
        {
            if (channelRemoved != null)
            {
                channelRemoved(this, new RssChannelEventArgs(channel));
            }
        }

        /// <summary>
        /// Finds the channel by following file, then entry, then channel data, then channel id. It
        /// builds the queue request from the channel name and the entry title and hands the file's
        /// resources to the engine; start sets Autostart. The analysis worker calls this for
        /// auto-download channels, so it can run on a pool thread and wait for the instance lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void QueueFile(RssFile file, bool start)
        {
            RssChannel channel = channels.First(x => x.Id == file.Owner.Owner.Channel);
            OriginInfo origin = new OriginInfo(channel.Name, file.Owner.Title, new string[] { file.Owner.Title});
            ResourceQueueSpecification specification
                = new ResourceQueueSpecification(file.Name, file.Owner.Title, origin) { Autostart = start };

            context.Queue(specification, file.GetResources());
        }

        /// <summary>
        /// Not synchronized; it passes straight to the context, so Start must have run first.
        /// </summary>
        public ProviderInfo[] GetAvailableProviders()
        {
            return context.GetAvailableProviders();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public RssChannel[] GetAvailableChannels()
        {
            // Returns a copy, so callers can enumerate it while AddChannel or RemoveChannel change
            // the list.
            return channels.ToArray();
        }

        /// <summary>
        /// The channel list is not checked for an existing Id. Data, by contrast, gets at most one
        /// RssData per id because of the Any test below.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void AddChannel(RssChannel channel)
        {
            channels.Add(channel);
            AttachEvents(channel);

            // A new RssData is queued for writing. A channel whose data was already loaded reuses
            // it and keeps its entries.
            if (!data.Any(x => x.Channel == channel.Id))
            {
                RssData channelData = new RssData(channel.Id);
                data.Add(channelData);
                AttachEvents(channelData);
                QueueSerialize();
            }

            OnChannelAdded(channel);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveChannel(RssChannel channel)
        {
            // Matches by Id, so a different instance with the same Id also removes the stored
            // descriptor. The channel's RssData and all its entries are dropped from data as well.
            if (channels.RemoveAll(x => x.Id == channel.Id) > 0)
            {
                data.RemoveAll(x => x.Channel == channel.Id);

                // Unsubscribes the instance passed in. This undoes AttachEvents only when it is
                // the same object that was added.
                DetachEvents(channel);
                OnChannelRemoved(channel);
                QueueSerialize();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public RssData GetChannelData(RssChannel channel)
        {
            // Null when no data exists for the channel's id.
            return data.FirstOrDefault(x => x.Channel == channel.Id);
        }

        /// <summary>
        /// The setters are not synchronized; the next tick uses the new value when it builds its
        /// queries.
        /// </summary>
        public void SetChannelCheckDelay(TimeSpan delay)
        {
            channelDelay = delay;
        }

        public void SetNewEntryCheckDelay(TimeSpan delay)
        {
            newEntryDelay = delay;
        }

        public void SetOldEntryCheckDelay(TimeSpan delay)
        {
            oldEntryDelay = delay;
        }

        /// <summary>
        /// The flag is cleared before writing, so a write that throws leaves nothing pending until
        /// another change calls QueueSerialize. Data is copied to an array before it is handed
        /// over.
        /// </summary>
        [ExceptionHandled]
        private void Serialize()
        {
            if (serializationPending)
            {
                serializationPending = false;
                serializer.Serialize(data.ToArray());
            }
        }

        /// <summary>
        /// Only marks the data dirty. The write happens at the start of the next tick or in
        /// ShutDown.
        /// </summary>
        private void QueueSerialize()
        {
            serializationPending = true;
        }

        private void Deserialize()
        {
            // Replaces everything in data, then subscribes to entry changes on the loaded items so
            // that those changes queue a write.
            data.Clear();
            data.AddRange(serializer.Deserialize());

            data.ForEach(channel => AttachEvents(channel));
        }

        /// <summary>
        /// Channel property changes only raise ChannelChanged. They do not set the dirty flag,
        /// since Serialize writes data and not channels.
        /// </summary>
        private void AttachEvents(RssChannel channel)
        {
            channel.DescriptionChanged += OnChannelChanged;
            channel.LocationChanged += OnChannelChanged;
            channel.NameChanged += OnChannelChanged;
        }

        private void DetachEvents(RssChannel channel)
        {
            channel.DescriptionChanged -= OnChannelChanged;
            channel.LocationChanged -= OnChannelChanged;
            channel.NameChanged -= OnChannelChanged;
        }

        /// <summary>
        /// Entry removals and entry changes inside a channel's data mark the data dirty through the
        /// handlers below.
        /// </summary>
        private void AttachEvents(RssData data)
        {
            data.EntryRemoved += OnEntryRemoved;
            data.EntryChanged += OnEntryChanged;
        }

        private void DetachEvents(RssData data)
        {
            data.EntryRemoved -= OnEntryRemoved;
            data.EntryChanged -= OnEntryChanged;
        }

        /// <summary>
        /// sender is cast, so this handler must only be attached to RssChannel events, as
        /// AttachEvents does.
        /// </summary>
        private void OnChannelChanged(object sender, EventArgs e)
        {
            OnChannelChanged((RssChannel)sender);
        }

        private void OnEntryRemoved(object sender, RssEntryEventArgs e)
        {
            QueueSerialize();
        }

        private void OnEntryChanged(object sender, RssEntryEventArgs e)
        {
            QueueSerialize();
        }

        /// <summary>
        /// Runs on a thread-pool thread under the instance lock. Changes left by the previous
        /// tick's workers are written first. Each stage then only selects and marks items and
        /// queues the slow network work to the pool, whose workers run outside the lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        [ExceptionHandled]
        private void OnTick(object state)
        {
            Serialize();

            UpdateChannels();
            UpdateEntries();
            AnalyzeLinks();
            UpdateLinks();
        }

        private void UpdateChannels()
        {
            // Selects data whose channel is registered and whose last check is older than
            // channelDelay. Example: with a 15-minute delay and Updated at 10:00, a tick at 10:16
            // selects it, while ticks up to 10:15 do not.
            var channels = from channel in data
                           where this.channels.Any(x => x.Id == channel.Channel)
                           where channel.Updated + channelDelay < DateTime.Now
                           select channel;
            var entries = channels.ToList();

            foreach (RssData channel in entries)
            {
                // One work item per channel, so a slow feed does not hold up the others. When
                // queuing succeeds, every selected item gets Updated = now. That stamp is set
                // before the fetch finishes and keeps later ticks from scheduling the same feed
                // again.
                if (ThreadPool.QueueUserWorkItem(x => UpdateChannels(new[] { channel }), null))
                {
                    entries.ForEach(x => x.Updated = DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Fetches each channel's feed, parses it as RSS and adds an entry for each new item. An
        /// exception ends the whole batch, for example a failed download or a pubDate that
        /// DateTime.Parse cannot read. The scheduler's stamp still holds, so the feed is tried
        /// again once channelDelay has passed.
        /// </summary>
        [ExceptionHandled]
        private void UpdateChannels(RssData[] channels)
        {
            // Built on each call. It covers the named entities for the characters from '¡' to 'ÿ';
            // an undeclared entity outside this table still makes XmlReader throw.
            Dictionary<char, string> htmlEntities
                = new Dictionary<char, string>
                      {
                          {'¡', "&iexcl;"},
                          {'¢', "&cent;"},
                          {'£', "&pound;"},
                          {'¤', "&curren;"},
                          {'¥', "&yen;"},
                          {'¦', "&brvbar;"},
                          {'§', "&sect;"},
                          {'¨', "&uml;"},
                          {'©', "&copy;"},
                          {'ª', "&ordf;"},
                          {'«', "&laquo;"},
                          {'¬', "&not;"},
                          {'\u00AD', "&shy;"},
                          {'®', "&reg;"},
                          {'¯', "&macr;"},
                          {'°', "&deg;"},
                          {'±', "&plusmn;"},
                          {'²', "&sup2;"},
                          {'³', "&sup3;"},
                          {'´', "&acute;"},
                          {'µ', "&micro;"},
                          {'¶', "&para;"},
                          {'·', "&middot;"},
                          {'¸', "&cedil;"},
                          {'¹', "&sup1;"},
                          {'º', "&ordm;"},
                          {'»', "&raquo;"},
                          {'¼', "&frac14;"},
                          {'½', "&frac12;"},
                          {'¾', "&frac34;"},
                          {'¿', "&iquest;"},
                          {'À', "&Agrave;"},
                          {'Á', "&Aacute;"},
                          {'Â', "&Acirc;"},
                          {'Ã', "&Atilde;"},
                          {'Ä', "&Auml;"},
                          {'Å', "&Aring;"},
                          {'Æ', "&AElig;"},
                          {'Ç', "&Ccedil;"},
                          {'È', "&Egrave;"},
                          {'É', "&Eacute;"},
                          {'Ê', "&Ecirc;"},
                          {'Ë', "&Euml;"},
                          {'Ì', "&Igrave;"},
                          {'Í', "&Iacute;"},
                          {'Î', "&Icirc;"},
                          {'Ï', "&Iuml;"},
                          {'Ð', "&ETH;"},
                          {'Ñ', "&Ntilde;"},
                          {'Ò', "&Ograve;"},
                          {'Ó', "&Oacute;"},
                          {'Ô', "&Ocirc;"},
                          {'Õ', "&Otilde;"},
                          {'Ö', "&Ouml;"},
                          {'×', "&times;"},
                          {'Ø', "&Oslash;"},
                          {'Ù', "&Ugrave;"},
                          {'Ú', "&Uacute;"},
                          {'Û', "&Ucirc;"},
                          {'Ü', "&Uuml;"},
                          {'Ý', "&Yacute;"},
                          {'Þ', "&THORN;"},
                          {'ß', "&szlig;"},
                          {'à', "&agrave;"},
                          {'á', "&aacute;"},
                          {'â', "&acirc;"},
                          {'ã', "&atilde;"},
                          {'ä', "&auml;"},
                          {'å', "&aring;"},
                          {'æ', "&aelig;"},
                          {'ç', "&ccedil;"},
                          {'è', "&egrave;"},
                          {'é', "&eacute;"},
                          {'ê', "&ecirc;"},
                          {'ë', "&euml;"},
                          {'ì', "&igrave;"},
                          {'í', "&iacute;"},
                          {'î', "&icirc;"},
                          {'ï', "&iuml;"},
                          {'ð', "&eth;"},
                          {'ñ', "&ntilde;"},
                          {'ò', "&ograve;"},
                          {'ó', "&oacute;"},
                          {'ô', "&ocirc;"},
                          {'õ', "&otilde;"},
                          {'ö', "&ouml;"},
                          {'÷', "&divide;"},
                          {'ø', "&oslash;"},
                          {'ù', "&ugrave;"},
                          {'ú', "&uacute;"},
                          {'û', "&ucirc;"},
                          {'ü', "&uuml;"},
                          {'ý', "&yacute;"},
                          {'þ', "&thorn;"},
                          {'ÿ', "&yuml;"}
                      };

            foreach (var channel in channels)
            {
                // First throws if the channel was removed after scheduling.
                var descriptor = this.channels.First(x => x.Id == channel.Channel);

                // A fresh browser per channel. The fetched resource is disposed when the using
                // block ends.
                IBrowser browser = context.CreateBrowser(null);
                using (IResource source = browser.GetResourceData(descriptor.Location.ToString(), ResourceRange.Default))
                {
                    string data = source.OpenStream().ReadStringToEnd();

                    // Feeds often contain HTML named entities that XML does not predefine. With
                    // DTD processing ignored, XmlReader would reject them, so each one in the
                    // table is swapped back to its literal character before parsing. For example,
                    // "&copy;" becomes '©'.
                    htmlEntities.ToList().ForEach(x => data = data.Replace(x.Value, x.Key.ToString()));

                    // With DTDs ignored and no resolver set, nothing external is fetched during
                    // parsing. Whitespace-only nodes are dropped.
                    XmlReaderSettings settings = new XmlReaderSettings
                                                     {
                                                         DtdProcessing = DtdProcessing.Ignore,
                                                         XmlResolver = null,
                                                         IgnoreWhitespace = true
                                                     };
                    XDocument document;

                    using (XmlReader reader = XmlReader.Create(new StringReader(data), settings))
                    {
                        document = XDocument.Load(reader);
                    }

                    // Keeps only the channel/item elements under the root that have a title, link,
                    // description and pubDate; items missing any of these are ignored. The
                    // trailing Where drops items whose title equals an existing entry's title, so
                    // an entry's identity is its title, not its link. The query is lazy, so that
                    // check runs for each item as the loop below reaches it.
                    var items = (from ichannel in document.Root.Elements("channel")
                                 from item in ichannel.Elements("item")
                                 where item.Element("title") != null
                                 where item.Element("link") != null
                                 where item.Element("description") != null
                                 where item.Element("pubDate") != null
                                 select new
                                            {
                                                // DateTime.Parse applies the current culture's
                                                // rules. A failure throws out of the loop and ends
                                                // the batch.
                                                Title = item.Element("title").Value,
                                                Link = item.Element("link").Value,
                                                Description = item.Element("description").Value,
                                                Published = DateTime.Parse(item.Element("pubDate").Value),
                                                Extensions = new
                                                                 {
                                                                         Encoded
                                                                                 =
                                                                                 item.Element(
                                                                                 XName.Get(
                                                                                 "encoded",
                                                                                 "http://purl.org/rss/1.0/modules/content/"))
                                                                 }
                                            }).Where(item => !channel.GetEntries().Any(x => x.Title == item.Title));

                    foreach (var item in items)
                    {
                        // A new random id for each stored entry.
                        Guid id = Guid.NewGuid();
                        // An item with a relative or malformed link is skipped, and the remaining
                        // items are still stored.
                        Uri link;
                        if (!Uri.TryCreate(item.Link, UriKind.Absolute, out link))
                        {
                            continue;
                        }
                        // Content is the description, followed by a newline and the
                        // content:encoded text when that element is present.
                        System.Text.StringBuilder content = new System.Text.StringBuilder(item.Description);

                        if (item.Extensions.Encoded != null)
                        {
                            content.AppendLine();
                            content.Append(item.Extensions.Encoded.Value);
                        }

                        RssEntry entry = new RssEntry(id, channel, link, item.Title, item.Published, content.ToString());
                        channel.AddEntry(entry);
                    }

                    // Stamped again after success, so the delay counts from the end of the fetch.
                    channel.Updated = DateTime.Now;

                    // New entries reach storage at the next tick's Serialize.
                    QueueSerialize();
                }
            }
        }

        private void UpdateEntries()
        {
            // Selects entries in the default state whose channel is registered and that are due
            // under the old/new delay policy. An entry that was never updated (Updated ==
            // MinValue) passes the flags test even when the channel's flags disallow entry
            // updates.
            var unsorted = from channel in data
                           join descriptor in channels on channel.Channel equals descriptor.Id
                           from entry in channel.GetEntries(default(RssEntryState))
                           where descriptor.Flags.IsEntryUpdateable() || entry.Updated == DateTime.MinValue
                           where entry.ShouldBeUpdatedOn(
                               DateTime.Now,
                               new RssUpdatePolicy(this.oldEntryDelay, this.newEntryDelay))
                           orderby entry.Published descending
                           select entry;
            // Newest first, at most 8 per tick. With 20 due entries, the 8 most recently published
            // go now and the rest wait for later ticks.
            var sorted = unsorted.Take(8);
            var entries = sorted.ToList();

            if (entries.Count > 0)
            {
                // All selected entries share one work item. They are stamped Updated = now after
                // queuing, so the next tick's policy check sees them as just updated.
                if (ThreadPool.QueueUserWorkItem(x => UpdateEntries(entries.ToArray()), null))
                {
                    entries.ForEach(x => x.Updated = DateTime.Now);
                }
            }
        }

        /// <summary>
        /// For each entry, collects links either from the entry's web page or from its stored
        /// content, depending on the channel's flags. Links to known reference sites are recorded
        /// as info, and links the engine can classify become RssLinks awaiting analysis. Any
        /// exception stops the rest of the batch.
        /// </summary>
        [ExceptionHandled]
        private void UpdateEntries(RssEntry[] entries)
        {
            foreach (RssEntry entry in entries)
            {
                // First throws if the channel has been removed since scheduling.
                RssChannel channel = this.channels.First(x => x.Id == entry.Owner.Channel);
                IEnumerable<Uri> links;

                if (channel.Flags.IsParsingEntryLocationRequired())
                {
                    IBrowser browser = context.CreateBrowser(null);
                    links = PageHelper.FindLinks(browser, entry.Location.ToString());
                }
                else
                {
                    links = TextHelper.FindLinks(entry.Content);
                }

                // Info and links are separate. A link can become both an info item and an RssLink
                // if the engine also classifies it.
                var info = from e in links.Select(link => new { link, info = Classify(link) }) where e.info != null select e.info;

                foreach (var it in info)
                {
                    entry.AddInfo(it);
                }

                // Keeps only links for which the engine has a provider. Other links are dropped
                // without a record.
                links
                    = from link in links
                      where context.Classify(link) != null
                      select link;

                foreach (Uri link in links)
                {
                    entry.AddLink(new RssLink(entry, link));
                }

                entry.Updated = DateTime.Now;
            }
        }

        private RssEntryInfo Classify(Uri link)
        {
            if (link.Host.ToLower().EndsWith(".imdb.com") || link.Host.ToLower() == "imdb.com")
            {
                return new RssEntryInfo { Name = "IMDB", Location = link };
            }

            if (link.Host.ToLower().EndsWith(".tvrage.com") || link.Host.ToLower() == "tvrage.com")
            {
                return new RssEntryInfo { Name = "TVRage", Location = link };
            }

            if (link.Host.ToLower().EndsWith(".tv.com") || link.Host.ToLower() == "tv.com")
            {
                return new RssEntryInfo { Name = "TV.com", Location = link };
            }

            if (link.Host.ToLower().EndsWith(".filmweb.pl") || link.Host.ToLower() == "filmweb.pl")
            {
                return new RssEntryInfo { Name = "FilmWeb", Location = link };
            }

            if (link.Host.ToLower().EndsWith(".nfo.rlslog.net") || link.Host.ToLower() == "nfo.rlslog.net")
            {
                return new RssEntryInfo { Name = "NFO", Location = link };
            }

            return null;
        }

        private void AnalyzeLinks()
        {
            // Counts links in the Analyzing state across all data, including batches still waiting
            // on the pool.
            var analyzing
                = from channel in data
                  from entry in channel.GetEntries(default(RssEntryState))
                  from link in entry.GetLinks(RssLinkState.Analyzing)
                  select link;
            // Caps the work in flight. With 12 links analyzing, 8 more can start (reaching 20); at
            // 20 the next tick schedules none until workers change those states.
            if (analyzing.Count() >= 16)
            {
                return;
            }

            // Takes links in the default state, in enumeration order rather than by date, at most
            // 8.
            var unsorted = from channel in data
                           from entry in channel.GetEntries(default(RssEntryState))
                           from link in entry.GetLinks(default(RssLinkState))
                           select link;
            var sorted = unsorted.Take(8);
            var links = sorted.ToList();

            if (links.Count > 0)
            {
                if (ThreadPool.QueueUserWorkItem(x => AnalyzeLinks(links.ToArray())))
                {
                    // Marked Analyzing after queuing. This keeps them out of the next selection
                    // and counts them toward the cap of 16.
                    links.ForEach(x => x.State = RssLinkState.Analyzing);
                }
            }
        }

        /// <summary>
        /// Asks the engine which provider handles each link and whether it yields a resource. A
        /// resource promotes the link to a file on its entry, and the file is queued for download
        /// at once if the channel asks for automatic downloads. No resource marks the link
        /// Excluded. When the channel has been removed, the link is left unchanged.
        /// </summary>
        [ExceptionHandled]
        private void AnalyzeLinks(RssLink[] links)
        {
            try
            {
                foreach (RssLink link in links)
                {
                    var provider = context.Classify(link.Location);
                    var resource = context.Analyze(provider, link.Location);
                    var descriptor = channels.FirstOrDefault(x => x.Id == link.Owner.Owner.Channel);

                    if (descriptor != null)
                    {
                        if (resource != null)
                        {
                            var file = link.Owner.PromoteLinkToResource(link, resource);

                            if (descriptor.Flags.ShouldEntryBeAutomaticallyDownloaded())
                            {
                                // QueueFile takes the instance lock, so this waits for any running
                                // tick.
                                QueueFile(file, true);
                            }
                        }
                        else
                        {
                            link.State = RssLinkState.Excluded;
                        }
                    }
                }
            }
            catch
            {
                // !Change state back if exception occured.
                foreach (RssLink link in links)
                {
                    // Only links still Analyzing are reset. Links already promoted or excluded in
                    // this batch keep their new state.
                    if (link.State == RssLinkState.Analyzing)
                    {
                        link.State = RssLinkState.Found;
                    }
                }

                throw;
            }
            finally
            {
                // Runs on success and on failure, so promotions and exclusions made before an
                // error are still written.
                QueueSerialize();
            }
        }

        private void UpdateLinks()
        {
            // Selects files in the default state that are due for re-verification under the same
            // delay policy as entries, at most 8 per tick.
            var unsorted = from channel in data
                           from entry in channel.GetEntries(default(RssEntryState))
                           from file in entry.GetFiles(default(RssFileState))
                           where file.ShouldBeUpdatedOn(DateTime.Now, new RssUpdatePolicy(this.oldEntryDelay, this.newEntryDelay))
                           select file;
            var sorted = unsorted.Take(8);
            var links = sorted.ToList();

            if (links.Count > 0)
            {
                if (ThreadPool.QueueUserWorkItem(x => UpdateLinks(links.ToArray())))
                {
                    // DateTime.MaxValue marks the batch as in progress. The worker's catch block
                    // uses that value to find the files it did not finish.
                    links.ForEach(x => x.Verified = DateTime.MaxValue);
                }
            }
        }

        /// <summary>
        /// Re-analyzes every resource of each file. A resource the engine no longer resolves is
        /// removed, and any success sets Verified to now; a file left with no resources is removed
        /// from its entry. Example: if 2 of 3 resources fail and 1 succeeds, one resource remains
        /// and Verified is fresh; if all 3 fail, the file is dropped.
        /// </summary>
        [ExceptionHandled]
        private void UpdateLinks(RssFile[] files)
        {
            try
            {
                foreach (RssFile file in files)
                {
                    foreach (var resource in file.GetResources())
                    {
                        var provider = context.Classify(resource.Location);
                        var analyzed = context.Analyze(provider, resource.Location);

                        if (analyzed == null)
                        {
                            file.RemoveResource(resource);
                        }
                        else
                        {
                            file.Verified = DateTime.Now;
                        }
                    }

                    if (!file.GetResources().Any())
                    {
                        file.Owner.RemoveFile(file);
                    }
                }
            }
            catch
            {
                // !Change state back if exception occured.
                foreach (RssFile file in files)
                {
                    // Files still carrying the in-progress marker go back to MinValue. Files
                    // already verified in this batch keep their new time.
                    if (file.Verified == DateTime.MaxValue)
                    {
                        file.Verified = DateTime.MinValue;
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Raised with a null sender and an empty message.
        /// </summary>
        private void OnExceptionOccured(Exception ex)
        {
            if (exceptionOccured != null)
            {
                exceptionOccured(null, new ExceptionEventArgs(ex, String.Empty));
            }
        }

        /// <summary>
        /// Explicit implementation, so failures reported through IExceptionHandler surface as the
        /// ExceptionOccured event.
        /// </summary>
        void IExceptionHandler.Handle(Exception ex)
        {
            OnExceptionOccured(ex);
        }

        /// <summary>
        /// Unsubscribes from all data and releases the timer. Pending changes are not written here;
        /// ShutDown writes them, so it should come first. After this, Start and ShutDown cannot run
        /// because timer is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            data.ForEach(x => DetachEvents(x));

            timer.Dispose();
            timer = null;
        }
    }
}
