/*
 * Represents a byte count that may be exact, approximate or unknown, and supports megabyte
 * formatting, addition, ordering, tolerance-based similarity and averaging. Unknown is the only
 * shown instance with no byte value, and it counts as approximate. Equality needs both mode and
 * size to match, while the ordering operators compare sizes only. Sizes without a value make the
 * comparisons false, make Average throw, and count as zero when added.
 */
namespace MDownloader.Engine.Common {
	using System;
	using System.Linq;
	using System.Text;

	public sealed class DataSize {
		private readonly DataSizeMode mode;
		/// <summary>
		/// Null means the size is unknown; only the private constructor leaves it null.
		/// </summary>
		private readonly long? size;
		private DataSize() {
			this.mode = DataSizeMode.Approximate;
			this.size = null;
		}

		public static readonly DataSize Unknown = new DataSize();

		public static readonly DataSize Zero = new DataSize(DataSizeMode.Exact, 0);

		public DataSize(DataSizeMode mode, long size) {
			this.mode = mode;
			this.size = size;
		}

		public long? GetBytes() { return this.size; }
		public DataSizeMode Mode { get { return this.mode; } }

		public string ToString(DataSizeFormat format) {
			StringBuilder builder = new StringBuilder();

			// Approximate sizes get a leading "~", so Unknown prints "~? MB".
			if (this.mode == DataSizeMode.Approximate)
				builder.Append("~");

			if (this.size == null) {
				builder.Append("? ");
				switch (format) {
					case DataSizeFormat.Megabytes:
						builder.AppendFormat("MB");
						break;
					default:
						throw new NotSupportedException();
				}
			}

			if (this.size != null) {
				switch (format) {
					case DataSizeFormat.Megabytes:
						// Divides by 1,048,576 in decimal arithmetic; for example, 1,572,864 bytes
						// prints "1.50 MB".
						builder.AppendFormat("{0:0.00} MB", 1.0m * this.size.Value / (1024 * 1024));
						break;
					default:
						throw new NotSupportedException();
				}
			}

			return builder.ToString().TrimEnd();
		}

		public static DataSize operator +(DataSize current, long increase) {
			// An unknown size counts as zero here, so Unknown + 10 gives an approximate 10 bytes,
			// because Unknown's mode is approximate.
			return new DataSize(current.mode, (current.size ?? 0) + increase);
		}

		public static DataSize operator +(DataSize current, DataSize increase) {
			// If either side is unknown, the lifted sum is null and the result holds 0 bytes.
			long? result = current.size + increase.size;

			// Mixing exact and approximate operands yields an approximate result.
			if (current.mode == increase.mode)
				return new DataSize(current.mode, result ?? 0);
			else
				return new DataSize(DataSizeMode.Approximate, result ?? 0);
		}

		public static bool operator >=(DataSize left, DataSize right) {
			if (object.ReferenceEquals(left, right))
				return true;
			if (object.ReferenceEquals(left, null))
				return false;
			if (object.ReferenceEquals(right, null))
				return false;

			long? first = left.size;
			long? second = right.size;
			// Returns false when either size is unknown, even though GetValueOrDefault alone might
			// compare true. Only a shared reference, such as Unknown with itself, returns true.
			return (first.GetValueOrDefault() >= second.GetValueOrDefault()) && (first.HasValue && second.HasValue);
		}

		public static bool operator <=(DataSize left, DataSize right) {
			if (object.ReferenceEquals(left, right)) {
				return true;
			}
			if (object.ReferenceEquals(left, null)) {
				return false;
			}
			if (object.ReferenceEquals(right, null)) {
				return false;
			}

			long? first = left.size;
			long? second = right.size;
			return (first.GetValueOrDefault() <= second.GetValueOrDefault()) && (first.HasValue && second.HasValue);
		}

		public static bool operator ==(DataSize left, DataSize right) {
			if (object.ReferenceEquals(left, right))
				return true;
			if (object.ReferenceEquals(left, null))
				return false;
			if (object.ReferenceEquals(right, null))
				return false;

			return left.Equals(right);
		}

		public static bool operator !=(DataSize left, DataSize right) {
			return !(left == right);
		}

		/// <summary>
		/// True when the sizes are equal or their ranges overlap. An approximate size widens to
		/// 95%..105%, using integer division per hundred bytes: approximate 1040 becomes 950..1050
		/// and so matches exact 1000. Two unequal exact sizes, or any unknown one, are never
		/// similar.
		/// </summary>
		public static bool AreSimilar(DataSize left, DataSize right) {
			if (left == right)
				return true;

			if (left.Mode == DataSizeMode.Exact && right.Mode == DataSizeMode.Exact)
				return false;
			if (left.GetBytes() == null || right.GetBytes() == null)
				return false;

			long[] rleft = new long[] { left.GetBytes().Value, left.GetBytes().Value };
			long[] rright = new long[] { right.GetBytes().Value, right.GetBytes().Value };

			if (left.Mode == DataSizeMode.Approximate)
				rleft = new long[] { rleft[0] / 100 * 95, rleft[1] / 100 * 105 };
			if (right.Mode == DataSizeMode.Approximate)
				rright = new long[] { rright[0] / 100 * 95, rright[1] / 100 * 105 };

			return !(rleft[1] < rright[0]) && !(rleft[0] > rright[1]);
		}

		/// <summary>
		/// Returns Zero for an empty array and throws NotSupportedException if any size is unknown.
		/// Otherwise it rounds the mean with Math.Round, which takes halves to even, so 2 and 3
		/// average to 2. The result is exact only when every input is exact.
		/// </summary>
		public static DataSize Average(DataSize[] sizes) {
			if (sizes.Length == 0)
				return Zero;

			foreach (DataSize size in sizes) {
				if (size.size == null)
					throw new NotSupportedException();
			}

			DataSizeMode resultMode = DataSizeMode.Approximate;
			long resultSize = Convert.ToInt64(Math.Round(sizes.Select(x => x.size.Value).Average()));

			if (sizes.All(x => x.Mode == DataSizeMode.Exact))
				resultMode = DataSizeMode.Exact;

			return new DataSize(resultMode, resultSize);
		}

		public override string ToString() {
			return this.ToString(DataSizeFormat.Megabytes);
		}

		/// <summary>
		/// Hashes only the size, which stays consistent with Equals because equal instances share
		/// their size.
		/// </summary>
		public override int GetHashCode() {
			return this.size.GetHashCode();
		}

		public override bool Equals(object obj) {
			DataSize x = obj as DataSize;
			return x != null && x.mode == this.mode && x.size == this.size;
		}
	}
}
