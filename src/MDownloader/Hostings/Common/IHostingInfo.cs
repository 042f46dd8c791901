using System;
using Draridex.Commons.Forms.Options;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// A hosting provider as the engine and the main window see it.
	/// </summary>
	public interface IHostingInfo
	{
		Guid Id { get; }

		string Name { get; }

		Operations Operations { get; }

		TransferRate NominalSpeed { get; }

		/// <summary>
		/// Used when a task is postponed without a time of its own.
		/// </summary>
		TimeSpan DefaultPostponeTime { get; }

		/// <summary>
		/// The provider's Options page; null unless Operations has Configurable.
		/// </summary>
		SectionDescription GetSectionDescriptor();
	}
}
