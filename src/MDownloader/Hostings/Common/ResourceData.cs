using System;
using System.IO;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// The answer to a data request. Size is the number of bytes this answer delivers, from the
	/// requested start to the end: a site that ignored the range gives the whole size, which the
	/// engine tells apart from a resumed read.
	/// </summary>
	public sealed class ResourceData : IDisposable
	{
		private readonly long size;
		private readonly Stream stream;

		public ResourceData(long size, Stream stream)
		{
			this.size = size;
			this.stream = stream;
		}

		public long Size
		{
			get { return size; }
		}

		public Stream OpenStream()
		{
			return stream;
		}

		public void Dispose()
		{
			stream.Dispose();
		}
	}
}
