/*
 * Holds an optional remaining time; the Empty instance has none.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class Estimate {
		public static readonly Estimate Empty = new Estimate();

		private readonly TimeSpan? time;

		private Estimate() {
		}

		public Estimate(TimeSpan time) {
			this.time = time;
		}

		/// <summary>
		/// Returns an empty string for Empty and otherwise the default TimeSpan format, so 90
		/// seconds gives "00:01:30".
		/// </summary>
		public override string ToString() {
			if (this.time == null)
				return string.Empty;
			else
				return string.Format("{0}", this.time.Value);
		}
	}
}
