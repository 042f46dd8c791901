using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Draridex.Commons.Repository;
using Draridex.Commons.Configuration.Updates;

namespace Draridex.Commons.Configuration.Impl
{
    /// <summary>
    /// Realizacja usługi konfiguracji utrzymującej dane w plikach konfiguracyjnych.
    /// </summary>
    /// <typeparam name="TConfiguration">Typ struktury konfiguracji.</typeparam>
    /// <idea>Informacja o instancji struktury konfiguracji nie jest utrzymywana w obrębie implementacji usługi
    /// i jest odczytywana z repozytorium za każdym razem gdy istnieje taka potrzeba. Ma to na celu uniknięcie
    /// problemów z utrzymywaniem maszyny stanów dla wszystkich sekcji konfiguracyjnych wykorzystujących usługę.</idea>
    public sealed class FileBasedConfigurationService<TConfiguration> : IConfigurationService<TConfiguration>, IConfigurationLookup, IConfigurationMonitor, IUpdateable
        where TConfiguration : ConfigurationBase, new()
    {
        /// <summary>
        /// The configuration is never cached; every read goes back to the repository through this
        /// pointcut.
        /// </summary>
        private readonly IRepositoryService repository;
        private readonly RepositoryPointcut pointcut;
        private readonly VersionGraph graph;
        /// <summary>
        /// Run each time an empty configuration is built, so every import gets fresh section
        /// instances.
        /// </summary>
        private readonly List<Func<IConfigurationSection>> factories = new List<Func<IConfigurationSection>>();

        public FileBasedConfigurationService(IRepositoryService repository, RepositoryPointcut pointcut)
        {
            this.repository = repository;
            this.pointcut = pointcut;
            graph = new VersionGraph();
        }

        /// <summary>
        /// Zdarzenie wystąpienia zmian w strukturze konfiguracji.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Copying to a local first would guard against a handler being removed between the null
        /// check and the call.
        /// </summary>
        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sprawdza czy istnieją dane konfiguracyjne.
        /// </summary>
        /// <returns>Wartość <see langword="true"/> wskazująca istnienie danych konfiguracyjnych, w przeciwnym przypadku <see langword="false"/>.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Exists()
        {
            return repository.Exists(pointcut);
        }

        /// <summary>
        /// Pobiera strukturę konfiguracji.
        /// </summary>
        /// <returns>Instancja struktury konfiguracji.</returns>
        /// <exception cref="ConfigurationException">Jeśli dane zawarte w konfiguracji są nieprawidłowe.</exception>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TConfiguration GetConfiguration()
        {
            // Przypadek gdy konfiguracja nie została jeszcze zapisana, czyli z definicji jest pusta i należy wykorzystać wartości domyślne.
            if (!repository.Exists(pointcut))
            {
                // When nothing has been stored yet, a configuration built from the factories with
                // default values is returned.
                return CreateEmptyConfigurtion();
            }

            return Import(repository.GetReadStream(pointcut));
        }

        /// <summary>
        /// Utrwala strukturę konfiguracji.
        /// </summary>
        /// <param name="configuration">Instancja struktury konfiguracji.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Persist(TConfiguration configuration)
        {
            var document = new XDocument();
            var writer = new ConfigurationWriter();
            // If the configuration has no loaded version, it is stamped with the graph's current
            // version, because nothing new is written in an older format.
            writer.Write(configuration, document, graph.GetCurrentVersion());
            SetConfigurationContent(document);
            // Raised only after the write stream is closed, so handlers that read the data see the
            // new content.
            OnChanged();
        }

        /// <summary>
        /// Eksportuje strukturę konfiguracji do strumienia.
        /// </summary>
        /// <returns>Strumień danych struktury konfiguracji.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Stream Export()
        {
            // The caller owns the returned stream and must dispose it.
            return repository.GetReadStream(pointcut);
        }

        /// <summary>
        /// Importuje strukturę konfiguracji ze strumienia danych.
        /// </summary>
        /// <param name="data">Strumień danych struktury konfiguracji.</param>
        /// <exception cref="ConfigurationException">Jeżeli dane konfiguracji w strumieniu <paramref name="data"/> są nieprawidłowe.</exception>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TConfiguration Import(Stream data)
        {
            var configuration = CreateEmptyConfigurtion();
            var updater = new VersionUpdater(graph, new XmlVersionReader());
            // The incoming data is first brought up to the current version through the graph's
            // updaters, and only then parsed.
            var outcomeStream = updater.Update(data);
            // GetConfigurationContent closes the updated stream once it has been read.
            var document = GetConfigurationContent(outcomeStream);
            var reader = new ConfigurationReader();
            reader.Read(configuration, document);
            return configuration;
        }

        /// <summary>
        /// Rejestruje fabrykę obiektów sekcji o nieokreślonej liczbie wystąpień.
        /// </summary>
        /// <param name="factory">Delegat zwracający instancję obiektu sekcji.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RegisterSectionFactory(Func<IConfigurationSection> factory)
        {
            factories.Add(factory);
        }

        /// <summary>
        /// Znajduje sekcję o podanym identyfikatorze.
        /// </summary>
        /// <param name="id">Identyfikator sekcji.</param>
        /// <typeparam name="TSection">Typ oczekiwanej sekcji.</typeparam>
        /// <returns>Instancja sekcji lub wartość <see langword="null"/> jeżeli sekcja nie zostanie odnaleziona.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TSection FindSectionById<TSection>(Guid id) where TSection : class, IConfigurationSection, new()
        {
            if (!repository.Exists(pointcut))
            {
                // Without stored data, a fresh default section is returned instead of null.
                return new TSection();
            }
            // A section that is not found makes this return null; the cast throws if the section
            // found has another type.
            return (TSection) FindSectionById(Import(repository.GetReadStream(pointcut)), id);
        }

        /// <summary>
        /// These graph setters are not synchronized, so they are meant to be set up before the
        /// service is used.
        /// </summary>
        public void SetCurrentVersion(int version)
        {
            graph.SetCurrentVersion(version);
        }

        public void SetDefaultVersion(int version)
        {
            graph.SetDefaultVersion(version);
        }

        public void AddUpdater(int from, int to, IUpdater updater)
        {
            graph.AddUpdater(from, to, updater);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private TConfiguration CreateEmptyConfigurtion()
        {
            var configuration = new TConfiguration();
            foreach (var factory in factories)
            {
                configuration.RegisterSection(factory());
            }
            return configuration;
        }

        private XDocument GetConfigurationContent(Stream stream)
        {
            try
            {
                // Clearing XmlResolver stops external entities and DTDs from being fetched;
                // PreserveWhitespace keeps text values exactly as stored.
                using (var reader = new XmlTextReader(stream))
                {
                    reader.XmlResolver = null;
                    return XDocument.Load(reader, LoadOptions.PreserveWhitespace);
                }
            }
            finally
            {
                // Closes the stream even when parsing throws, since the caller passed ownership of
                // it here.
                stream.Close();
                stream.Dispose();
            }
        }

        private void SetConfigurationContent(XDocument document)
        {
            // The output is UTF-8, and both the writer and the stream are disposed at the end,
            // which flushes the data.
            using (var stream = repository.GetWriteStream(pointcut))
            using (var writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                document.Save(writer);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first section with a matching Id, starting with the
        /// root itself.
        /// </summary>
        private IConfigurationSection FindSectionById(IConfigurationSection section, Guid id)
        {
            if (section.Id == id)
            {
                return section;
            }

            foreach (var childSection in section.GetSubsections())
            {
                var result = FindSectionById(childSection, id);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
