/*
 * Formats a transfer rate held in bytes. Empty has no value and prints an empty string, while Zero
 * prints "0.00 kB/s".
 */
namespace MDownloader.Engine.Common {
	using System;

	public sealed class Speed {
		public static readonly Speed Zero = new Speed(0);
		public static readonly Speed Empty = new Speed();

		private readonly long? bytes;

		private Speed() {
		}

		public Speed(long bytes) {
			this.bytes = bytes;
		}

		/// <summary>
		/// Divides by 1024 before formatting, so 2048 bytes prints "2.00 kB/s". Any format other
		/// than kilobytes per second throws NotSupportedException.
		/// </summary>
		public string ToString(SpeedFormat format) {
			double kilobytes;
			if (this.bytes == null)
				return string.Empty;
			else
				kilobytes = this.bytes.Value / 1024.0d;

			switch (format) {
				case SpeedFormat.KilobytesPerSecond:
					return string.Format("{0} kB/s", kilobytes.ToString("0.00"));
				default:
					throw new NotSupportedException();
			}
		}

		public override string ToString() {
			return this.ToString(SpeedFormat.KilobytesPerSecond);
		}
	}
}
