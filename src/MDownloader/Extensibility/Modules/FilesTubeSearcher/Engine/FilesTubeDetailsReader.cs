/*
 * Fills in one entry from its details page, which the browser loads from the entry's Location.
 * Download links are pulled from the literal text of the copy_paste_links element. The entry's
 * Source becomes the first absolute URI found as link text inside a file_details_title container.
 * A missing links element or an HTTP 404 marks the entry Removed instead of throwing; any other
 * web error propagates.
 */
using Html.Engine.Browsing;
using Html.Engine.Domain.Core;
using MDownloader.Extensibility.Core.Helpers;
using System;
using System.Linq;
using System.Net;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
	internal sealed class FilesTubeDetailsReader
	{
		private readonly IBrowser browser;

		public FilesTubeDetailsReader(IBrowser browser)
		{
			this.browser = browser;
		}

		public void Read(FilesTubeEntry entry)
		{
			try
			{
				// Only receives TryCreate's output; the query builds its own Uri from the
				// validated text.
				Uri dummy;
				var page = this.browser.NavigateTo(entry.Location.ToString());

				var links = page.GetElementById("copy_paste_links");
				if (links == null)
				{
					entry.State |= FilesTubeEntryState.Removed;
					return;
				}

				string[] lines = links.GetChildren().OfType<Literal>().Select(x => x.Content.Trim()).ToArray();

				// Deferred query: it runs at ToArray below, after the null check on links.
				var downloadables = (
					from value in lines
					from link in TextHelper.FindLinks(value)
					select link.ToString()
				);

				var details = (
					from section in page.GetDescendants().OfType<Container>()
					where section.ClassName == "file_details_title"
					from link in section.GetDescendants().OfType<LinkElement>()
					from literal in link.GetChildren().OfType<Literal>()
					where Uri.TryCreate(literal.Content, UriKind.Absolute, out dummy)
					select new Uri(literal.Content)
				);

				// Links is flagged even when no link was found, so that flag means the page was
				// read, not that links exist.
				entry.AddLinks(downloadables.ToArray());
				entry.State |= FilesTubeEntryState.Links;

				// Null when no such link holds absolute URI text.
				entry.Source = details.FirstOrDefault();
			}
			catch (WebException exc)
			{
				if (exc.Status == WebExceptionStatus.ProtocolError && // It was a web exception thrown by the underlying web-request ...
					((HttpWebResponse)exc.Response).StatusCode == HttpStatusCode.NotFound) // ... and the HTTP status was 404
				{
					entry.State |= FilesTubeEntryState.Removed;
					return;
				}

				// A bare throw keeps the original stack for timeouts, name failures and non-404
				// statuses.
				throw;
			}
		}
	}
}
