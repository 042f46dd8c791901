/*
 * An internal callback that receives an updated Configuration object.
 */
using Html.Downloader.Engine.Configuring;

namespace Html.Downloader.Engine
{
	internal interface IEngineTaskSchedulerListener
	{
		void UpdateConfiguration(Configuration configuration);
	}
}
