namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// The byte range to request; a null End reads to the end of the file.
	/// </summary>
	public sealed class ResumptionInfo
	{
		private readonly long start;
		private readonly long? end;

		public ResumptionInfo(long start, long? end)
		{
			this.start = start;
			this.end = end;
		}

		public long Start
		{
			get { return start; }
		}

		public long? End
		{
			get { return end; }
		}
	}
}
