using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Draridex.Commons.Configuration;
using Draridex.Commons.Forms.Options;
using MDownloader.Hostings.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// A file-hosting site, the same plain HTTP on each; the sites differ only in their host and
	/// in the shapes of their share and folder links (regular expressions on path and query).
	/// Share link: HEAD gives name and size (HttpHosting), GET gives the data, with
	/// "Range: bytes=start-" to resume. Upload: POST http://host/upload?name=..&amp;description=..
	/// with the file as the body and the account as Basic authorization, answered by the lines
	/// "download=link" and "delete=link". The accounts are kept in an AccountsSection whose id is
	/// the provider's and whose code is its name in capitals.
	/// </summary>
	public abstract class SiteHosting : HttpHosting
	{
		private readonly string host;
		private readonly Regex files;
		private readonly Regex folders;
		private readonly string code;
		private readonly IConfigurationLookup lookup;

		protected SiteHosting(Guid id, string name, string host, string files, string folders, long speed, IConfigurationLookup lookup)
			: base(id, name, Operations.GetResourceMetadata | Operations.DownloadContent | Operations.DownloadViaProxyContent | Operations.Resuming | Operations.UploadContent | Operations.Configurable, speed)
		{
			this.host = host;
			this.files = new Regex(files, RegexOptions.IgnoreCase);
			this.folders = new Regex(folders, RegexOptions.IgnoreCase);
			this.code = name.ToUpperInvariant();
			this.lookup = lookup;
			lookup.RegisterSectionFactory(() => new AccountsSection(id, code));
		}

		public override bool IsHandling(Uri link)
		{
			return IsOnSite(link) && files.IsMatch(link.PathAndQuery);
		}

		public bool IsFolder(Uri link)
		{
			return IsOnSite(link) && folders.IsMatch(link.PathAndQuery);
		}

		public override SectionDescription GetSectionDescriptor()
		{
			return new SectionDescription(code, Name, new AccountsControl());
		}

		public override HostingAccount[] GetAccounts()
		{
			return lookup.FindSectionById<AccountsSection>(Id).GetAccounts();
		}

		public override ResourceData GetData(IRetrievable target, Proxy proxy, ResumptionInfo range)
		{
			var request = Create(target.Link, "GET", proxy);
			if (range.End.HasValue)
				request.AddRange(range.Start, range.End.Value);
			else if (range.Start > 0)
				request.AddRange(range.Start);
			Authorize(request, target, proxy);
			var response = Send(request, null, null);
			return new ResourceData(response.ContentLength, response.GetResponseStream());
		}

		public override UploadResult Upload(IUploadable target, HostingAccount account, Stream data, Proxy proxy)
		{
			var query = "?name=" + Uri.EscapeDataString(target.Name) + "&description=" + Uri.EscapeDataString(target.Description ?? string.Empty);
			var request = Create(new Uri("http://" + host + "/upload" + query), "POST", proxy);
			request.ContentType = "application/octet-stream";
			request.ContentLength = target.Size;
			request.AllowWriteStreamBuffering = false;
			request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(account.Login + ":" + account.Password));
			using (var response = Send(request, data, account.Login))
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				var links = reader.ReadToEnd().Split('\n').Select(line => line.Trim().Split(new[] { '=' }, 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
				return new UploadResult(new Uri(links["download"]), new Uri(links["delete"]));
			}
		}

		/// <summary>
		/// Adds what the site asks of a data request beside the link; nothing by default.
		/// </summary>
		protected virtual void Authorize(HttpWebRequest request, IRetrievable target, Proxy proxy)
		{
		}

		private bool IsOnSite(Uri link)
		{
			return (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps) && (link.Host == host || link.Host.EndsWith("." + host));
		}
	}
}
