/*
 * Combinable channel option bits; Default equals None, so a default channel has no option switched
 * on.
 */
using System;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
	[Flags]
	internal enum RssChannelFlags
	{
		None = 0,
		Default = 0,
		ParseRssLocation = 0x01,
		UpdatePeriodically = 0x02,
		AutomaticallyDownload = 0x04
	}
}
