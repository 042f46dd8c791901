/*
 * Converts an array of HistoryLine objects to and from XML, under a History root with one Line
 * element per line. Each Line element holds an id attribute, a Name element and Point elements.
 * Each Point carries time and value attributes plus Tag elements holding tag codes. Deserialize
 * reads the same layout back, building each line first and then adding its points.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Draridex.Commons;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Downloader.History
{
	public sealed class HistoryXmlSerializer : IHistorySerializer
	{
		#region IHistorySerializer Members

		public void Serialize(Stream destination, HistoryLine[] lines)
		{
			// The x => true predicate selects every point of the line.
			var root = from line in lines
					   select new XElement("Line",
						   new XAttribute("id", line.Id.ToString()),
						   new XElement("Name", line.Name),
						   from point in line.Get(x => true)
						   select new XElement("Point",
							   new XAttribute("time", point.TimePoint),
							   new XAttribute("value", point.Value),
							   from tag in point.GetAllTags()
							   select new XElement("Tag", tag.Code)
							   )
						   );

			var document = new XDocument(new XElement("History", root));

			using (var writer = new XmlTextWriter(destination, Encoding.UTF8))
				document.WriteTo(writer);
		}

		public HistoryLine[] Deserialize(Stream source)
		{
			XDocument document = null;
			// XmlResolver is null so the reader resolves no external resources such as DTDs.
			using (var reader = new XmlTextReader(source) { XmlResolver = null })
				document = XDocument.Load(reader);

			var items = from line in document.Root.Elements("Line")
						select new { line, id = new Guid(line.Attribute("id").Value) } into e
						select new { e, name = e.line.Element("Name").Value } into e
						select new
						{
							Line = new HistoryLine(e.e.id, e.name),
							Points = from point in e.e.line.Elements("Point")
									 select new
									 {
										 Time = DateTime.Parse(point.Attribute("time").Value),
										 Value = long.Parse(point.Attribute("value").Value),
										 Tags = from tag in point.Elements("Tag")
												select new HistoryTag(new Guid(tag.Value))
									 }
						};

			// The query is materialized once so that the HistoryLine objects filled below are the
			// ones returned; enumerating the lazy query again would construct new, empty lines.
			var itemArray = items.ToArray();
			foreach (var item in itemArray)
				foreach (var point in item.Points)
					item.Line.Add(
						new HistoryPoint(
							point.Time,
							point.Value,
							point.Tags.ToArray()
						));

			return itemArray.Select(x => x.Line).ToArray();
		}

		#endregion
	}
}
