using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// Hands the provider the range to request. The caller disposes it, not the provider.
	/// </summary>
	public interface IResumptionInfoFactory : IDisposable
	{
		ResumptionInfo GetResumptionInfo();
	}
}
