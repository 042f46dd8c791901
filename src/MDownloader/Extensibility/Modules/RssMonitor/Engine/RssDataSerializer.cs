/*
 * Persists all channels of the RSS monitor as one XML document in a repository slot and rebuilds
 * them from it. Saving walks the channel, entry, link, file and resource objects, turns each into
 * a nested element, builds the whole document in memory and writes it in one pass. Loading passes
 * the stored stream through a VersionUpdater built from the version graph filled through the
 * IUpdateable methods, parses it, and falls back to the repository's copy when the XML is
 * malformed. Each object is then rebuilt from its element, with the parent created before its
 * children are attached, so the events fired while loading reach no subscriber.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Updates;
using Draridex.Commons.Repository;
using Resource = MDownloader.Engine.Common.Resource;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    internal sealed class RssDataSerializer : IUpdateable {
        private readonly IRepositoryService repository;
        private readonly RepositoryPointcut pointcut;
        /// <summary>
        /// Filled through SetCurrentVersion, SetDefaultVersion and AddUpdater. Load reads it each
        /// time it runs, so updaters registered later only affect later loads.
        /// </summary>
        private readonly VersionGraph graph = new VersionGraph();

        public RssDataSerializer(IRepositoryService repository, RepositoryPointcut pointcut) {
            this.repository = repository;
            this.pointcut = pointcut;
        }

        public void SetCurrentVersion(int version) {
            graph.SetCurrentVersion(version);
        }

        public void SetDefaultVersion(int version) {
            graph.SetDefaultVersion(version);
        }

        public void AddUpdater(int from, int to, IUpdater updater) {
            graph.AddUpdater(from, to, updater);
        }

        public void Serialize(RssData[] items) {
            // The version attribute is always written as 1, the same value Load uses for an empty
            // document.
            XDocument document = new XDocument(new XElement("Data",
                                                            new XAttribute("version",
                                                                           1)));
            foreach (RssData data in items) {
                Serialize(document.Root,
                          data);
            }
            Save(document);
        }

        /// <summary>
        /// Every child element of the root is read as a channel. A missing attribute or element, or
        /// a value that fails to parse, throws out of this method and loses the whole load. Such
        /// errors arise after Load has returned, so they never trigger the revert to the repository
        /// copy.
        /// </summary>
        public RssData[] Deserialize() {
            return Load().Root
                         .Elements()
                         .Select(element => Deserialize(element))
                         .Where(x => x != null)
                         .ToArray();
        }

        /// <summary>
        /// Synchronized locks on this serializer, so a Load and a Save on the same instance never
        /// overlap. The recursive call after a revert re-enters the same lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private XDocument Load() {
            try {
                // With nothing stored yet, the result has no channels and Deserialize returns an
                // empty array.
                if (!repository.Exists(pointcut)) {
                    return new XDocument(new XElement("Data",
                                                      new XAttribute("version",
                                                                     1)));
                }
                VersionUpdater updater = new VersionUpdater(graph,
                                                            new XmlVersionReader());
                // The updater's stream is parsed, not the raw one. CloseInput makes disposing the
                // reader close that stream as well.
                using (Stream stream = updater.Update(repository.GetReadStream(pointcut)))
                using (XmlReader reader = XmlReader.Create(stream,
                                                           new XmlReaderSettings {
                                                               CloseInput = true
                                                           })) {
                    return XDocument.Load(reader);
                }
            }
            catch (XmlException) {
                // Only an XmlException leads to a revert: the copy is restored and loading starts
                // over. With no copy, the exception reaches the caller. Other I/O or update errors
                // propagate unchanged.
                if (repository.HasCopy(pointcut)) {
                    repository.Revert(pointcut);
                    return Load();
                }
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Save(XDocument document) {
            using (Stream stream = repository.GetWriteStream(pointcut))
            using (XmlTextWriter writer = new XmlTextWriter(stream,
                                                            Encoding.UTF8) {
                Formatting = Formatting.Indented
            }) {
                document.Save(writer);
            }
        }

        private void Serialize(XContainer container,
                               RssData data) {
            // Entries is created empty and filled afterwards by looking it up by name; Entry does
            // the same with Links and Files.
            XElement element = new XElement("Channel",
                                            new XAttribute("id",
                                                           data.Channel.ToString()),
                                            new XAttribute("updated",
                                                           data.Updated),
                                            new XElement("Entries"));

            // Called with no states, so every entry is stored whatever its state.
            foreach (RssEntry entry in data.GetEntries()) {
                Serialize(element.Element("Entries"),
                          entry);
            }

            container.Add(element);
        }

        private void Serialize(XContainer container,
                               RssEntry entry) {
            // Content goes into CDATA so its markup is stored verbatim. Info elements sit directly
            // under Entry, not in a wrapper, and Deserialize looks for them there.
            XElement element = new XElement("Entry",
                                            new XAttribute("id",
                                                           entry.Id.ToString()),
                                            new XAttribute("updated",
                                                           entry.Updated),
                                            new XElement("Location",
                                                         entry.Location.ToString()),
                                            new XElement("Title",
                                                         entry.Title),
                                            new XElement("Published",
                                                         entry.Published),
                                            new XElement("Content",
                                                         new XCData(entry.Content)),
                                            new XElement("State",
                                                         Enum.GetName(typeof(RssEntryState),
                                                                      entry.State)),
                                            new XElement("Links"),
                                            new XElement("Files"),
                                            SerializeInfos(entry.GetInfos()));

            foreach (RssLink link in entry.GetLinks()) {
                Serialize(element.Element("Links"),
                          link);
            }
            foreach (RssFile file in entry.GetFiles()) {
                Serialize(element.Element("Files"),
                          file);
            }

            container.Add(element);
        }

        private void Serialize(XContainer container,
                               RssLink link) {
            // A link caught in Analyzing is stored as Found, so after a reload it comes back as
            // Found rather than mid-analysis.
            XElement element = new XElement("Link",
                                            new XElement("Location",
                                                         link.Location.ToString()),
                                            new XElement("State",
                                                         Enum.GetName(typeof(RssLinkState),
                                                                      link.State == RssLinkState.Analyzing
                                                                          ? RssLinkState.Found
                                                                          : link.State)));
            container.Add(element);
        }

        private XElement[] SerializeInfos(RssEntryInfo[] infos) {
            return infos.Select(info => new XElement("Info",
                                                      new XElement("Name",
                                                                   info.Name),
                                                      new XElement("Location",
                                                                   info.Location.ToString()))).ToArray();
        }

        private void Serialize(XContainer container,
                               RssFile file) {
            // A Verified of MaxValue, which makes ShouldBeUpdatedOn return false, is written as
            // MinValue, which makes it return true. Such a file is therefore due at once after the
            // next load.
            XElement element = new XElement("File",
                                            new XAttribute("id",
                                                           file.Id.ToString()),
                                            new XElement("Name",
                                                         file.Name),
                                            new XElement("State",
                                                         Enum.GetName(typeof(RssFileState),
                                                                      file.State)),
                                            new XElement("Verified",
                                                         file.Verified == DateTime.MaxValue
                                                             ? DateTime.MinValue
                                                             : file.Verified),
                                            new XElement("Resources"));

            foreach (Resource resource in file.GetResources()) {
                Serialize(element.Element("Resources"),
                          resource);
            }

            container.Add(element);
        }

        private void Serialize(XContainer container,
                               Resource resource) {
            // The resource's live status is not stored; on load every resource comes back as
            // Working.
            XElement element = new XElement("Resource",
                                            new XAttribute("id",
                                                           resource.Id),
                                            new XElement("Provider",
                                                         resource.Provider.ToString()),
                                            new XElement("Name",
                                                         resource.Name),
                                            new XElement("Location",
                                                         resource.Location.ToString()),
                                            SerializeSize(resource.Size));

            container.Add(element);
        }

        private RssData Deserialize(XElement node) {
            Guid channel = new Guid(node.Attribute("id")
                                        .Value);
            // Dates are written in XML's own form, which DateTime.Parse reads in any culture.
            DateTime updated = DateTime.Parse(node.Attribute("updated")
                                                 .Value);
            RssData data = new RssData(channel) {Updated = updated};

            // The Select is lazy: each entry is parsed and added in turn during the loop. AddEntry
            // raises EntryAdded, but the new RssData has no subscribers yet.
            var entries = node.Element("Entries")
                              .Elements("Entry")
                              .Select(entry => Deserialize(entry,
                                                           data));
            foreach (RssEntry entry in entries) {
                data.AddEntry(entry);
            }

            return data;
        }

        private RssEntry Deserialize(XElement node,
                                     RssData owner) {
            Guid id = new Guid(node.Attribute("id")
                                   .Value);
            DateTime updated = DateTime.Parse(node.Attribute("updated")
                                                  .Value);
            Uri location = new Uri(node.Element("Location")
                                       .Value);
            String title = node.Element("Title")
                               .Value;
            DateTime published = DateTime.Parse(node.Element("Published")
                                                    .Value);
            String content = node.Element("Content")
                                 .Value;
            RssEntryState state = (RssEntryState) Enum.Parse(typeof(RssEntryState),
                                                             node.Element("State")
                                                                 .Value);

            // State and Updated are applied after construction through the initializer, before any
            // link, file or info is attached.
            RssEntry entry = new RssEntry(id,
                                          owner,
                                          location,
                                          title,
                                          published,
                                          content) {
                State = state,
                Updated = updated
            };

            // Links are added in document order, which is the order GetLinks returned when saving.
            var links = node.Element("Links")
                            .Elements("Link")
                            .Select(link => DeserializeLink(link,
                                                            entry));
            foreach (RssLink link in links) {
                entry.AddLink(link);
            }

            var files = node.Element("Files")
                            .Elements("File")
                            .Select(file => DeserializeFile(file,
                                                            entry));
            foreach (RssFile file in files) {
                entry.AddFile(file);
            }

            // Read from the Entry element itself, matching SerializeInfos. The Info element name
            // is the only thing that sets them apart from the other children.
            var infos = node.Elements("Info")
                            .Select(info => new RssEntryInfo {
                                Name = info.Element("Name")
                                           .Value,
                                Location = new Uri(info.Element("Location")
                                                       .Value),
                            });
            foreach (RssEntryInfo info in infos) {
                entry.AddInfo(info);
            }

            return entry;
        }

        private RssLink DeserializeLink(XElement node,
                                        RssEntry owner) {
            Uri location = new Uri(node.Element("Location")
                                       .Value);
            RssLinkState state = (RssLinkState) Enum.Parse(typeof(RssLinkState),
                                                           node.Element("State")
                                                               .Value);

            // Setting State raises StateChanged, which has no handler on a link this new.
            RssLink link = new RssLink(owner,
                                       location) {
                State = state
            };
            return link;
        }

        private RssFile DeserializeFile(XElement node,
                                        RssEntry owner) {
            Guid id = new Guid(node.Attribute("id")
                                   .Value);
            String name = node.Element("Name")
                              .Value;
            RssFileState state = (RssFileState) Enum.Parse(typeof(RssFileState),
                                                           node.Element("State")
                                                               .Value);
            DateTime verified = DateTime.Parse(node.Element("Verified")
                                                   .Value);

            // The constructor stamps Verified with the current time; the initializer then replaces
            // it with the stored value.
            RssFile file = new RssFile(id,
                                       owner,
                                       name) {
                State = state,
                Verified = verified
            };

            var resources = node.Element("Resources")
                                .Elements("Resource")
                                .Select(resource => Deserialize(resource,
                                                                file));
            // AddResource raises ResourceAdded, again with no subscriber on the new file.
            foreach (Resource resource in resources) {
                file.AddResource(resource);
            }

            return file;
        }

        private Resource Deserialize(XElement node,
                                     RssFile owner) {
            Guid id = new Guid(node.Attribute("id")
                                   .Value);
            Guid provider = new Guid(node.Element("Provider")
                                         .Value);
            String name = node.Element("Name")
                              .Value;
            var size = DeserializeSize(node.Element("Size"));
            Uri location = new Uri(node.Element("Location")
                                       .Value);

            // Each resource gets Working status here, whatever it was when saved.
            return new Resource(id,
                                provider,
                                name,
                                size,
                                location,
                                MDownloader.Engine.Common.ResourceStatus.Working);
        }

        private XElement SerializeSize(MDownloader.Engine.Common.DataSize size) {
            XElement element = new XElement("Size",
                                            new XAttribute("mode",
                                                           Enum.GetName(typeof(MDownloader.Engine.Common.DataSizeMode),
                                                                        size.Mode)));
            // The byte count is written only for sizes other than Unknown; an absent count reads
            // back as Unknown.
            if (size != MDownloader.Engine.Common.DataSize.Unknown) {
                element.Add(size.GetBytes());
            }
            return element;
        }

        private MDownloader.Engine.Common.DataSize DeserializeSize(XElement node) {
            MDownloader.Engine.Common.DataSizeMode mode = (MDownloader.Engine.Common.DataSizeMode) Enum.Parse(typeof(MDownloader.Engine.Common.DataSizeMode),
                                                                                                              node.Attribute("mode")
                                                                                                                  .Value);
            String value = node.Value;
            MDownloader.Engine.Common.DataSize size = MDownloader.Engine.Common.DataSize.Unknown;
            // An empty Size element means Unknown whatever its mode attribute says, so the mode of
            // an Unknown size is not restored. For example, a Size element with mode Exact and no
            // text loads as Unknown, while one containing 2048 loads as an Exact 2048-byte size.
            if (!String.IsNullOrEmpty(value)) {
                size = new MDownloader.Engine.Common.DataSize(mode,
                                                              Int64.Parse(value));
            }
            return size;
        }
    }
}
