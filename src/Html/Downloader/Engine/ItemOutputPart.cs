/*
 * Tracks one output part of an item: the file it writes to, a start offset fixed at construction,
 * and a progress value that callers update.
 */
namespace Html.Downloader.Engine
{
	internal sealed class ItemOutputPart
	{
		private string filename;
		private long offset;
		private long progress;

		public ItemOutputPart(string filename, long offset)
		{
			this.filename = filename;
			this.offset = offset;
		}

		public string Filename
		{
			get { return this.filename; }
			set { this.filename = value; }
		}

		public long Offset
		{
			get { return this.offset; }
		}

		public long Progress
		{
			get { return this.progress; }
			set { this.progress = value; }
		}
	}
}
