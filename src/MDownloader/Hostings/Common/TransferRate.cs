namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// Bytes per second.
	/// </summary>
	public sealed class TransferRate
	{
		private readonly long bytes;

		/// <summary>
		/// There is no range check, so negative values are kept as given.
		/// </summary>
		public TransferRate(long bytes)
		{
			this.bytes = bytes;
		}

		public long Bytes
		{
			get { return bytes; }
		}
	}
}
