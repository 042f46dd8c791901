using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// The id of the item a request is made for; transferred bytes are recorded under it.
	/// </summary>
	public interface IIdentifiable
	{
		Guid Id { get; }
	}
}
