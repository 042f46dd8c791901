using System;
using System.IO;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// A file to upload to an account of a provider.
	/// </summary>
	public interface IUploadable : IIdentifiable
	{
		string Name { get; }

		string Description { get; }

		long Size { get; }

		Guid Provider { get; }

		Guid Account { get; }

		Stream OpenDataStream();
	}
}
