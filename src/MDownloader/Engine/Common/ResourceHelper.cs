/*
 * String helpers for comparing and adjusting resource file names.
 */
using System;

namespace MDownloader.Engine.Common {
	public static class ResourceHelper {
		/// <summary>
		/// Treats runs of underscore, dot, hyphen and space as one separator and ignores case, so
		/// "My.File-01" and "my_file  01" match.
		/// </summary>
		public static bool AreSimilarNames(string left, string right) {
			string[] partsLeft = left.Split(new char[] { '_', '.', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string[] partsRight = right.Split(new char[] { '_', '.', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);

			left = string.Join("_", partsLeft);
			right = string.Join("_", partsRight);

			return string.Equals(left, right, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Applies only to names of at least five characters. If any last dot lies before the final
		/// six characters and the last underscore lies within them, that underscore becomes a dot:
		/// "archive_rar" becomes "archive.rar", while "a.b_cd" stays unchanged.
		/// </summary>
		public static string NormalizeName(string name) {
			int threshold = Math.Min(6, name.Length - 3);
			if (threshold > 1 && name.Length - 6 > name.LastIndexOf('.') && name.Length - 6 <= name.LastIndexOf('_')) {
				int idx = name.LastIndexOf('_');
				string revised = name.Substring(0, idx) + '.' + name.Substring(idx + 1);
				return revised;
			}
			return name;
		}
	}
}
