using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// A link to read from, and the provider that reads it.
	/// </summary>
	public interface IRetrievable : IIdentifiable
	{
		string Name { get; }

		Guid Provider { get; }

		Uri Link { get; }
	}
}
