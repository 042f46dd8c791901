using System;

namespace MDownloader.Engine.Common
{
	/// <summary>
	/// Flags; All combines Download and Upload.
	/// </summary>
	[Flags]
	public enum EntryDirection
	{
		None = 0x00,
		Download = 0x01,
		Upload = 0x02,
		All = Download | Upload
	}
}
