/*
 * One received byte range of a download, given by start offset and byte count.
 */
namespace MDownloader.Engine.Common {
	public sealed class ProgressData {
		private readonly long start;
		private readonly long count;

		public ProgressData(long start, long count) {
			this.start = start;
			this.count = count;
		}

		public long Start { get { return this.start; } }
		public long Count { get { return this.count; } }
	}
}
