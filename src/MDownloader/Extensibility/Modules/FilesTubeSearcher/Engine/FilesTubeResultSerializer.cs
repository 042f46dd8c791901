/*
 * Turns a FilesTube search response XML document into a FilesTubeResult. Deserialize first checks
 * the root for a results element. If there is none, a message element becomes a
 * FilesTubeException, and a response with neither element yields the shared empty result.
 * Otherwise each hits element is projected into an anonymous record and copied into a
 * FilesTubeEntry. The total hit count and page number are read last.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    internal sealed class FilesTubeResultSerializer
    {
        public FilesTubeResult Deserialize(XDocument document)
        {
            if (document.Root.Element("results") == null && document.Root.Element("message") != null)
            {
                throw new FilesTubeException(document.Root.Element("message").Value);
            }

            if (document.Root.Element("results") == null)
            {
                return FilesTubeResult.Empty;
            }

            var result = new FilesTubeResult();
            // The query is deferred, so a missing element or a failing int.Parse, DateTime.Parse
            // or Uri constructor throws only inside the foreach below, after some entries may
            // already have been added.
            var mapping = from entry in document.Root.Element("results").Elements("hits")
                          select new
                                     {
                                         Id = IdentifierRegex.Match(entry.Element("address").Value).Groups["id"].Value,
                                         Ordinal = int.Parse(entry.Attribute("id").Value),
                                         Name = entry.Element("name").Value,
                                         Size = entry.Element("size").Value,
                                         Details = new Uri(entry.Element("details").Value),
                                         Added = DateTime.Parse(entry.Element("added").Value)
                                     };

            foreach (var information in mapping)
            {
                result.AddEntry(new FilesTubeEntry(
                                    information.Id,
                                    information.Ordinal,
                                    information.Name,
                                    information.Added,
                                    DataSize.Zero,
                                    information.Details));
            }
            result.Total = int.Parse(document.Root.Element("results").Element("hitsTotal").Value);
            result.Page = int.Parse(document.Root.Element("results").Element("pageNumber").Value);

            return result;
        }

        private static readonly Regex IdentifierRegex = new Regex("http://www.filestube.com/(?<id>[a-z0-9]+)/go.html");
    }
}
