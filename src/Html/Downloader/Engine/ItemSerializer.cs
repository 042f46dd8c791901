using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Draridex.Commons.Configuration.Updates;
using Draridex.Commons.Repository;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	/// <summary>
	/// Keeps the queue in one XML document, &lt;Queue version="N"&gt; with a Download or Upload
	/// element per item, brought up to the current version through the updaters before it is
	/// read. A download keeps its output file name only; the parts come back from the file's
	/// ".md.xml" index when the name is set again.
	/// </summary>
	internal sealed class ItemSerializer
	{
		private readonly IRepositoryService repository;
		private readonly RepositoryPointcut pointcut;
		private readonly VersionGraph graph = new VersionGraph();

		public ItemSerializer(IRepositoryService repository, RepositoryPointcut pointcut)
		{
			this.repository = repository;
			this.pointcut = pointcut;
		}

		/// <summary>
		/// The versions and updaters must be in place before Deserialize, and the current version
		/// before Serialize.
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

		public IEnumerable<Item> Deserialize()
		{
			// When nothing is stored yet, the queue is empty rather than an error.
			if (!repository.Exists(pointcut))
				return new Item[0];

			XDocument document;
			// The stream is brought up to the current version first, so the readers below handle
			// only the current layout.
			using (var stream = new VersionUpdater(graph, new XmlVersionReader()).Update(repository.GetReadStream(pointcut)))
				document = XDocument.Load(stream);

			// Any element not named Upload is read as a Download. ToArray reads every item now,
			// while the document is loaded, so parse errors surface here.
			return document.Root.Elements().Select(element => element.Name == "Upload" ? (Item)ReadUpload(element) : ReadDownload(element)).ToArray();
		}

		public void Serialize(Item[] items)
		{
			// Always saved with the current version, so the next load needs no update.
			var root = new XElement("Queue", new XAttribute("version", graph.GetCurrentVersion()));
			foreach (var item in items)
				root.Add(item is UploadItem ? Write((UploadItem)item) : Write((DownloadItem)item));

			// The writer is disposed before the stream, which flushes the document into the stream
			// first.
			using (var stream = repository.GetWriteStream(pointcut))
			using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
				new XDocument(root).Save(writer);
		}

		private static XElement Write(DownloadItem item)
		{
			return new XElement("Download",
				new XAttribute("id", item.Id),
				new XAttribute("name", item.Name),
				new XAttribute("index", item.Index),
				new XAttribute("stamp", item.Stamp.ToString("o", CultureInfo.InvariantCulture)),
				new XAttribute("folder", item.Folder),
				new XAttribute("location", item.Location),
				new XAttribute("priority", item.Priority),
				new XAttribute("status", item.Status),
				new XAttribute("output", item.Output.Filename),
				new XAttribute("protected", item.IsProtected.ToString()),
				new XAttribute("suspected", item.IsSuspected.ToString()),
				Write(item.Origin),
				item.GetSources().Select(source => new XElement("Source",
					new XAttribute("id", source.Id),
					new XAttribute("provider", source.Provider),
					new XAttribute("name", source.Name ?? string.Empty),
					new XAttribute("location", source.Location),
					new XAttribute("status", source.Status),
					Write(source.Size),
					Write(source.Origin))));
		}

		private static DownloadItem ReadDownload(XElement element)
		{
			// Guid and int casts throw on a missing attribute; string casts give null.
			var item = new DownloadItem((Guid)element.Attribute("id"), (string)element.Attribute("name"), ReadOrigin(element.Element("Origin")));
			item.Index = (int)element.Attribute("index");
			item.Stamp = DateTime.Parse((string)element.Attribute("stamp"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			item.Folder = (string)element.Attribute("folder");
			item.Location = (string)element.Attribute("location");
			item.Priority = Parse<DownloadPriority>(element.Attribute("priority"));
			item.Status = Parse<DownloadStatus>(element.Attribute("status"));
			item.IsProtected = ReadFlag(element.Attribute("protected"));
			item.IsSuspected = ReadFlag(element.Attribute("suspected"));
			foreach (var source in element.Elements("Source"))
			{
				// The location must parse as an absolute Uri, or the load throws.
				var resource = new ItemResource(item, (Guid)source.Attribute("id"), (Guid)source.Attribute("provider"), (string)source.Attribute("name"), ReadSize(source.Element("Size")), new Uri((string)source.Attribute("location")), ReadOrigin(source.Element("Origin")));
				resource.Status = Parse<ResourceStatus>(source.Attribute("status"));
				item.AddSource(resource);
			}
			// The name is set last, when the sources are already attached; setting it brings the
			// parts back from the file's index.
			item.Output.SetFilename((string)element.Attribute("output"));
			return item;
		}

		private static XElement Write(UploadItem item)
		{
			return new XElement("Upload",
				new XAttribute("id", item.Id),
				new XAttribute("name", item.Name),
				new XAttribute("index", item.Index),
				new XAttribute("status", item.Status),
				item.GetFiles().Select(file => new XElement("File",
					new XAttribute("id", file.Id),
					new XAttribute("name", file.Name),
					new XAttribute("path", file.Path),
					Write(file.Size))),
				item.GetPoints().Select(point => new XElement("Point",
					new XAttribute("id", point.Id),
					new XAttribute("provider", point.Provider),
					new XAttribute("account", point.Account))),
				item.GetLinks().Select(link => new XElement("Link",
					new XAttribute("file", link.File),
					new XAttribute("point", link.Point),
					new XAttribute("download", link.Download == null ? string.Empty : link.Download.ToString()),
					new XAttribute("delete", link.Delete == null ? string.Empty : link.Delete.ToString()),
					new XAttribute("progress", link.Progress),
					new XAttribute("status", link.Status))));
		}

		/// <summary>
		/// Files and points make their links again; the saved state is then put back on each.
		/// </summary>
		private static UploadItem ReadUpload(XElement element)
		{
			var item = new UploadItem((Guid)element.Attribute("id"), (string)element.Attribute("name"));
			item.Index = (int)element.Attribute("index");
			item.Status = Parse<UploadStatus>(element.Attribute("status"));
			foreach (var file in element.Elements("File"))
				item.AddFile(new UploadFile((Guid)file.Attribute("id"), (string)file.Attribute("name"), (string)file.Attribute("path"), ReadSize(file.Element("Size"))));
			foreach (var point in element.Elements("Point"))
				item.AddPoint(new UploadItemPoint((Guid)point.Attribute("id"), (Guid)point.Attribute("provider"), (Guid)point.Attribute("account")));
			foreach (var saved in element.Elements("Link"))
			{
				// AddFile and AddPoint already made the links, so saved ones are matched by file
				// and point id. A saved link with no such pair is dropped.
				var link = item.GetLinks().FirstOrDefault(x => x.File == (Guid)saved.Attribute("file") && x.Point == (Guid)saved.Attribute("point"));
				if (link == null)
					continue;
				link.Download = ReadUri(saved.Attribute("download"));
				link.Delete = ReadUri(saved.Attribute("delete"));
				// Throws if progress is missing.
				link.Progress = (long)saved.Attribute("progress");
				link.Status = Parse<UploadLinkStatus>(saved.Attribute("status"));
			}
			return item;
		}

		private static XElement Write(ItemOrigin origin)
		{
			return new XElement("Origin",
				new XAttribute("code", origin.Code ?? string.Empty),
				new XAttribute("description", origin.Description ?? string.Empty),
				origin.GetKeywords().Select(keyword => new XElement("Keyword", keyword)));
		}

		private static ItemOrigin ReadOrigin(XElement element)
		{
			var origin = new ItemOrigin((string)element.Attribute("code"), (string)element.Attribute("description"));
			foreach (var keyword in element.Elements("Keyword"))
				origin.AddKeyword(keyword.Value);
			return origin;
		}

		private static XElement Write(DataSize size)
		{
			var bytes = size.GetBytes();
			// An unknown size writes only its mode. ReadSize then returns DataSize.Unknown
			// whatever the mode.
			return new XElement("Size", new XAttribute("mode", size.Mode), bytes.HasValue ? new XAttribute("bytes", bytes.Value) : null);
		}

		private static DataSize ReadSize(XElement element)
		{
			var bytes = (long?)element.Attribute("bytes");
			return bytes.HasValue ? new DataSize(Parse<DataSizeMode>(element.Attribute("mode")), bytes.Value) : DataSize.Unknown;
		}

		private static bool? ReadFlag(XAttribute attribute)
		{
			// A missing or empty attribute gives null, as a null flag writes "". Otherwise "True"
			// or "False" is parsed case-insensitively.
			return string.IsNullOrEmpty((string)attribute) ? (bool?)null : bool.Parse((string)attribute);
		}

		private static Uri ReadUri(XAttribute attribute)
		{
			return string.IsNullOrEmpty((string)attribute) ? null : new Uri((string)attribute);
		}

		private static T Parse<T>(XAttribute attribute)
		{
			// Takes the enum name that ToString wrote. An unknown name, or a missing attribute,
			// throws.
			return (T)Enum.Parse(typeof(T), (string)attribute);
		}
	}
}
