using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MDownloader.Hostings.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// The folder links of the sites: GET answers a plain page with one absolute link per line.
	/// A provider of its own, because the engine gives every link of a provider that expands
	/// links a task that replaces the link by what it lists; HEAD gives the folder's name and an
	/// approximate size.
	/// </summary>
	public sealed class LinkFolderHosting : HttpHosting
	{
		public static readonly Guid FoldersId = new Guid("{A29BE2AB-E8FA-481C-810F-CA6A2CBDE4A6}");

		private static readonly Regex Link = new Regex(@"https?://[^\s""'<>]+", RegexOptions.IgnoreCase);

		private readonly SiteHosting[] sites;

		public LinkFolderHosting(SiteHosting[] sites)
			: base(FoldersId, "Link folders", Operations.GetResourceMetadata | Operations.GetExternalLinks, 0)
		{
			this.sites = sites;
		}

		public override bool IsHandling(Uri link)
		{
			return sites.Any(site => site.IsFolder(link));
		}

		public override ResourceMetadata GetMetadata(Uri link, Proxy proxy)
		{
			var metadata = base.GetMetadata(link, proxy);
			return new ResourceMetadata(metadata.Name, metadata.Size, true);
		}

		public override string[] GetLinks(Uri link, Proxy proxy)
		{
			using (var response = Send(Create(link, "GET", proxy), null, null))
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				return Link.Matches(reader.ReadToEnd()).Cast<Match>().Select(match => match.Value).ToArray();
			}
		}
	}
}
