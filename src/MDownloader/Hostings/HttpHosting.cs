using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Draridex.Commons.Forms.Options;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;

namespace MDownloader.Hostings
{
	/// <summary>
	/// A provider that talks plain HTTP to its site. A request keeps the default proxy unless the
	/// specification names one. Answers map to the hosting exceptions: 404 and 410 to not found,
	/// 503 to temporarily unavailable, 401 and 403 of a login to a refused login, 403 of a captcha
	/// answer to a refused passcode, a timeout to the hosting timeout; any other error stays a
	/// WebException.
	/// </summary>
	public abstract class HttpHosting : IHostingInfo
	{
		/// <summary>
		/// A data request that answers a captcha names it by its key and carries the answer.
		/// </summary>
		protected const string CaptchaKeyHeader = "X-Captcha";
		protected const string CaptchaAnswerHeader = "X-Captcha-Answer";

		private static readonly Regex FileName = new Regex("filename=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);

		private readonly Guid id;
		private readonly string name;
		private readonly Operations operations;
		private readonly TransferRate speed;

		protected HttpHosting(Guid id, string name, Operations operations, long speed)
		{
			this.id = id;
			this.name = name;
			this.operations = operations;
			this.speed = new TransferRate(speed);
			Timeout = 100000;
		}

		public Guid Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public Operations Operations
		{
			get { return operations; }
		}

		public TransferRate NominalSpeed
		{
			get { return speed; }
		}

		public TimeSpan DefaultPostponeTime
		{
			get { return TimeSpan.FromMinutes(1); }
		}

		/// <summary>
		/// Milliseconds to wait for an answer.
		/// </summary>
		public int Timeout { get; set; }

		public virtual SectionDescription GetSectionDescriptor()
		{
			return null;
		}

		public abstract bool IsHandling(Uri link);

		public virtual HostingAccount[] GetAccounts()
		{
			return new HostingAccount[0];
		}

		/// <summary>
		/// HEAD on the link: the name from Content-Disposition, else from the last segment of the
		/// link; the size from Content-Length.
		/// </summary>
		public virtual ResourceMetadata GetMetadata(Uri link, Proxy proxy)
		{
			using (var response = Send(Create(link, "HEAD", proxy), null, null))
			{
				var match = FileName.Match(response.Headers["Content-Disposition"] ?? string.Empty);
				var file = match.Success ? match.Groups[1].Value : Uri.UnescapeDataString(link.Segments.Last().TrimEnd('/'));
				return new ResourceMetadata(file, response.ContentLength, false);
			}
		}

		public virtual ResourceData GetData(IRetrievable target, Proxy proxy, ResumptionInfo range)
		{
			throw new NotSupportedException();
		}

		public virtual string[] GetLinks(Uri link, Proxy proxy)
		{
			throw new NotSupportedException();
		}

		public virtual UploadResult Upload(IUploadable target, HostingAccount account, Stream data, Proxy proxy)
		{
			throw new NotSupportedException();
		}

		protected HttpWebRequest Create(Uri link, string method, Proxy proxy)
		{
			var request = (HttpWebRequest)WebRequest.Create(link);
			request.Method = method;
			request.Timeout = Timeout;
			if (proxy != null)
				request.Proxy = new WebProxy(proxy.Address, proxy.Port);
			// The default of 2 connections per host would hold a request back, until it times out,
			// while uploads or a download to the same site are running.
			request.ServicePoint.ConnectionLimit = 16;
			return request;
		}

		/// <summary>
		/// Writes the body, if any, and gets the answer. Login names the account of the request,
		/// if any, for a refused login.
		/// </summary>
		protected HttpWebResponse Send(HttpWebRequest request, Stream body, string login)
		{
			try
			{
				if (body != null)
				{
					using (var output = request.GetRequestStream())
						body.CopyTo(output);
				}
				return (HttpWebResponse)request.GetResponse();
			}
			catch (Exception) when ((Thread.CurrentThread.ThreadState & ThreadState.AbortRequested) != 0)
			{
				// A stopped task's thread is aborted (while the answer is awaited, Mono wraps the
				// abort in a WebException): the request goes with it, so the site's connection ends.
				request.Abort();
				throw;
			}
			catch (WebException ex)
			{
				var response = ex.Response as HttpWebResponse;
				var status = response != null ? response.StatusCode : 0;
				if (response != null)
					response.Close();
				if (ex.Status == WebExceptionStatus.Timeout)
					throw new Exceptions.TimeoutException();
				if (status == HttpStatusCode.NotFound || status == HttpStatusCode.Gone)
					throw new NotFoundException();
				if (status == HttpStatusCode.ServiceUnavailable)
					throw new TemporarilyUnavailableException();
				if (login != null && (status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden))
					throw new AuthenticationException(login);
				if (status == HttpStatusCode.Forbidden && request.Headers[CaptchaAnswerHeader] != null)
					throw new BadPasscodeException();
				throw;
			}
		}
	}
}
