/*
 * Capability bits of a provider; Resumable is the only defined bit.
 */
namespace MDownloader.Engine.Common {
	using System;

	[Flags]
	public enum ProviderFlag {
		None = 0,
		Resumable = 1,
	}
}
