/*
 * Tracks how much of a file of known size has arrived, either as a list of received byte ranges or
 * as a finished flag. It renders that state as a total, a percentage or a coverage map.
 */
namespace MDownloader.Engine.Common {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public sealed class Progress {
		private readonly long size;
		private readonly bool finished;
		private readonly ProgressData[] data;

		public Progress(long size, bool finished, params ProgressData[] data) {
			this.size = size;
			// Sorts the ranges by start offset.
			this.data = data.OrderBy(x => x.Start).ToArray();
			this.finished = finished;
		}

		public DataSize Value {
			get {
				// A finished download reports the full size; otherwise the value is the sum of the
				// range counts.
				if (this.finished)
					return new DataSize(DataSizeMode.Exact, this.size);
				else
					return new DataSize(DataSizeMode.Exact, this.data.Sum(x => x.Count));
			}
		}

		/// <summary>
		/// Splits the size into blocks of size/points bytes and marks each one; size 100 with 4
		/// points gives four blocks of 25. A finished progress marks every block true, and a size
		/// of zero yields an empty map.
		/// </summary>
		public bool[] GetMap(int points) {
			List<bool> result = new List<bool>();
			double block = 1.0d * this.size / points;
			double location = 0;

			while (location < this.size) {
				result.Add(this.finished || this.IsCompleted((long)Math.Round(location), (long)Math.Round(location + block)));
				location += block;
			}

			return result.ToArray();
		}

		public string ToPercent() {
			// Finished or zero-size progress reads as complete, which also avoids dividing by
			// zero. Otherwise, 50 of 200 bytes gives "25.00%".
			if (this.finished || this.size == 0)
				return "100.00%";
			else
				return string.Format("{0:0.00}%", 100.0d * this.data.Sum(x => x.Count) / this.size);
		}

		/// <summary>
		/// Sums the bytes inside [from, to) from ranges that start in the block and from ranges
		/// that begin earlier and run into it. Returns true when the sum is positive and at least
		/// half the block width, halved with integer division. Example: block 0..25 with a 20-byte
		/// range at 10 counts 15, which reaches 12, so true.
		/// </summary>
		private bool IsCompleted(long from, long to) {
			long count = 0;

			for (int i = 0; i < this.data.Length; i++) {
				if (this.data[i].Start >= from && this.data[i].Start < to) {
					count += Math.Min(to - this.data[i].Start, this.data[i].Count);
				}

				if (this.data[i].Start < from && this.data[i].Start + this.data[i].Count > from) {
					count += Math.Min(to - from, this.data[i].Count - (from - this.data[i].Start));
				}
			}

			return count > 0 && !((count < (to - from) / 2));
		}

		public override string ToString() {
			return this.Value.ToString();
		}
	}
}
