/*
 * Bit flags on a download entry; values combine with bitwise or.
 */
namespace MDownloader.Engine.Common {
	using System;

	[Flags]
	public enum DownloadEntryFlag {
		None = 0,
		Protected = 1,
		Suspected = 2,
	}
}
