using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Impl;
using Draridex.Commons.Configuration.Mapping;
using Draridex.Commons.Configuration.Updates;
using Draridex.Commons.Repository;
using Draridex.Commons.Repository.Impl;
using Xunit;

namespace Tests.Commons
{
    /// <summary>
    /// Each test gets a fresh instance and so its own temp folder, which Dispose deletes with
    /// everything in it.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        public sealed class SampleConfiguration : ConfigurationBase
        {
            protected override Guid GetId() { return new Guid("6A3F5B2E-0C1D-4E5F-8A9B-0C1D2E3F4A5B"); }
        }

        public sealed class Proxy
        {
            /// <summary>
            /// Readonly fields and no parameterless constructor, yet the round-trip test expects
            /// both values back, so mapped list items need not be plain mutable objects.
            /// </summary>
            public readonly string address;
            public readonly int port;
            public Proxy(string address, int port) { this.address = address; this.port = port; }
        }

        public sealed class Acceleration
        {
            public bool enabled;
            public int connections;
            public Acceleration() { }
            private Acceleration(bool enabled, int connections) { this.enabled = enabled; this.connections = connections; }
        }

        // Mapped by Commons/SampleSection.xml, like the program's sections.
        public sealed class SampleSection : IConfigurationSection
        {
            public static readonly Guid SectionId = new Guid("0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0");
            public string folder = string.Empty;
            /// <summary>
            /// Defaults to true; the missing-section test reads this value to tell a default from a
            /// loaded one.
            /// </summary>
            public bool resume = true;
            public DayOfWeek day;
            public List<Guid> order = new List<Guid>();
            public List<Proxy> proxies = new List<Proxy>();
            /// <summary>
            /// The round trip never sets enabled, so a true read back there comes from this default
            /// or the file; the missing-section test relies on connections staying 2.
            /// </summary>
            public Acceleration acceleration = new Acceleration { enabled = true, connections = 2 };

            public Guid Id { get { return SectionId; } }
            public string Code { get { return "SAMPLE"; } }
            public bool HasSubsections() { return false; }
            public IConfigurationSection[] GetSubsections() { return new IConfigurationSection[0]; }
            public void Load(XElement data) { new SectionMapper<SampleSection>().Load(this, data); }
            public void Save(XElement data) { new SectionMapper<SampleSection>().Save(this, data); }
        }

        private const string Name = "Configuration.xml";
        /// <summary>
        /// One pointcut serves every service and repository here, so they all address the same file
        /// name in a given folder.
        /// </summary>
        private readonly RepositoryPointcut pointcut = new RepositoryPointcut(Name);
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Without the factory the configuration has no SampleSection subsection, and Section()
        /// would throw.
        /// </summary>
        private FileBasedConfigurationService<SampleConfiguration> NewService(string where)
        {
            var service = new FileBasedConfigurationService<SampleConfiguration>(new FolderRepositoryService(where), pointcut);
            service.RegisterSectionFactory(() => new SampleSection());
            return service;
        }

        private static SampleSection Section(SampleConfiguration configuration)
        {
            // Single() throws unless exactly one subsection is registered.
            return (SampleSection)((IConfigurationSection)configuration).GetSubsections().Single();
        }

        [Fact]
        public void SectionIsSavedReadBackExportedAndImported()
        {
            var service = NewService(folder);
            var changed = 0;
            service.Changed += (s, e) => changed++;
            // The folder is new, so no file exists before the first Persist.
            Assert.False(service.Exists());
            var configuration = service.GetConfiguration();
            var section = Section(configuration);
            section.folder = "/downloads";
            section.resume = false;
            section.day = DayOfWeek.Friday;
            section.order.AddRange(new[] { Guid.NewGuid(), Guid.NewGuid() });
            section.proxies.Add(new Proxy("127.0.0.1", 8080));
            section.proxies.Add(new Proxy("127.0.0.2", 3128));
            section.acceleration.connections = 4;
            service.Persist(configuration);
            // Changed is raised once per Persist.
            Assert.Equal(1, changed);

            var read = service.FindSectionById<SampleSection>(SampleSection.SectionId);
            // A subfolder gives the importing service its own file, so the second copy is truly
            // read from what Import persisted.
            var other = NewService(Directory.CreateDirectory(Path.Combine(folder, "other")).FullName);
            other.Persist(other.Import(service.Export()));
            foreach (var copy in new[] { read, Section(other.GetConfiguration()) })
            {
                Assert.Equal("/downloads", copy.folder);
                Assert.False(copy.resume);
                Assert.Equal(DayOfWeek.Friday, copy.day);
                // Compared as sequences, so the saved order of the ids must survive.
                Assert.Equal(section.order, copy.order);
                Assert.Equal(new[] { "127.0.0.1:8080", "127.0.0.2:3128" }, copy.proxies.Select(p => p.address + ":" + p.port));
                Assert.True(copy.acceleration.enabled);
                Assert.Equal(4, copy.acceleration.connections);
            }
        }

        // One step: renames element {0} to {1} and stamps version {2}.
        private const string Xslt = @"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>
  <xsl:template match='@*|node()'><xsl:copy><xsl:apply-templates select='@*|node()'/></xsl:copy></xsl:template>
  <xsl:template match='/Configuration'><Configuration version='{2}'><xsl:apply-templates/></Configuration></xsl:template>
  <xsl:template match='{0}'><{1}><xsl:apply-templates/></{1}></xsl:template>
</xsl:stylesheet>";

        /// <summary>
        /// The stylesheet goes through string.Format; any literal brace added to it must be
        /// doubled.
        /// </summary>
        private static IUpdater Rename(string from, string to, int version)
        {
            return new XsltUpdater(new MemoryStream(Encoding.UTF8.GetBytes(string.Format(Xslt, from, to, version))));
        }

        [Fact]
        public void OlderFileIsBroughtToTheCurrentVersionStepByStep()
        {
            var path = Path.Combine(folder, Name);
            // No version attribute: the 0→1 step applies to it, so a missing version counts as 0.
            File.WriteAllText(path, "<Configuration><Section name='SAMPLE'><Path>/old</Path><Acceleration /></Section></Configuration>");
            var service = NewService(folder);
            service.SetCurrentVersion(2);
            // Updaters are added out of order; the service still chains 0→1 then 1→2.
            service.AddUpdater(1, 2, Rename("Dir", "Folder", 2));
            service.AddUpdater(0, 1, Rename("Path", "Dir", 1));

            var configuration = service.GetConfiguration();
            Assert.Equal("/old", Section(configuration).folder);
            service.Persist(configuration);
            // Persist stamps the current version, not the one the file was read with.
            Assert.Equal("2", XDocument.Load(path).Root.Attribute("version").Value);
            Assert.Equal("/old", service.FindSectionById<SampleSection>(SampleSection.SectionId).folder);

            // No path from a version the graph doesn't know; the file is left closed.
            File.WriteAllText(path, "<Configuration version='7' />");
            Assert.Throws<NotSupportedException>(() => service.GetConfiguration());
            // This write succeeds only if the failed read released the file.
            File.WriteAllText(path, "<Configuration version='2' />");
        }

        [Fact]
        public void SectionMissingFromTheFileKeepsItsDefaults()
        {
            // No factory registered, so the file this service persists carries no SAMPLE section.
            var bare = new FileBasedConfigurationService<SampleConfiguration>(new FolderRepositoryService(folder), pointcut);
            Assert.True(bare.FindSectionById<SampleSection>(SampleSection.SectionId).resume);
            bare.Persist(bare.GetConfiguration());

            // A section registered after the file was written (a new module) is not in it.
            var service = NewService(folder);
            var section = service.FindSectionById<SampleSection>(SampleSection.SectionId);
            Assert.True(section.resume);
            Assert.Equal(2, section.acceleration.connections);
            Assert.Null(service.FindSectionById<SampleSection>(Guid.NewGuid()));
        }

        [Fact]
        public void DamagedFileIsRevertedFromTheCopyOfTheLastOverwrite()
        {
            var repository = new FolderRepositoryService(folder);
            var service = NewService(folder);
            var configuration = service.GetConfiguration();
            foreach (var value in new[] { "first", "second" })
            {
                Section(configuration).folder = value;
                service.Persist(configuration);
                // A new file gets no copy; an overwrite copies the file it replaces.
                Assert.Equal(value == "second", repository.HasCopy(pointcut));
            }
            // Truncated XML, so the next read throws XmlException.
            File.WriteAllText(Path.Combine(folder, Name), "<Configuration><Sect");
            Assert.Throws<XmlException>(() => service.GetConfiguration());
            // Revert restores the copy and uses it up.
            repository.Revert(pointcut);
            Assert.False(repository.HasCopy(pointcut));
            Assert.Equal("first", Section(service.GetConfiguration()).folder);

            // A lost file is rebuilt from its copy when read.
            service.Persist(configuration);
            File.Delete(Path.Combine(folder, Name));
            // Asking for a read stream is what rebuilds the lost file; closing releases it before
            // GetConfiguration.
            repository.GetReadStream(pointcut).Close();
            Assert.Equal("first", Section(service.GetConfiguration()).folder);
        }
    }
}
