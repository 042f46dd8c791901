using System;
using MDownloader.Engine.Common;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Engine
{
	/// <summary>
	/// One source of a download: a link at a provider, with the size and status found so far.
	/// As a download target its Link is its Location.
	/// </summary>
	internal sealed class ItemResource : IRetrievable
	{
		private readonly DownloadItem owner;
		private readonly Guid id;
		private readonly Guid provider;
		private readonly string name;
		private readonly Uri location;
		private readonly ItemOrigin origin;
		private DataSize size;
		private ResourceStatus status;

		public ItemResource(DownloadItem owner, Guid id, Guid provider, string name, DataSize size, Uri location, ItemOrigin origin)
		{
			this.owner = owner;
			this.id = id;
			this.provider = provider;
			this.name = name;
			this.size = size;
			this.location = location;
			this.origin = origin;
			// Every resource starts as Working. ItemSerializer sets the saved status afterwards,
			// which raises StatusChanged.
			this.status = ResourceStatus.Working;
		}

		public event EventHandler SizeChanged;
		public event EventHandler StatusChanged;

		public DownloadItem Owner
		{
			get { return owner; }
		}

		public Guid Id
		{
			get { return id; }
		}

		public Guid Provider
		{
			get { return provider; }
		}

		public string Name
		{
			get { return name; }
		}

		public Uri Location
		{
			get { return location; }
		}

		public ItemOrigin Origin
		{
			get { return origin; }
		}

		public DataSize Size
		{
			get { return size; }
			set
			{
				// Raised on every set, even when the value does not change.
				size = value;
				if (SizeChanged != null)
					SizeChanged(this, EventArgs.Empty);
			}
		}

		public ResourceStatus Status
		{
			get { return status; }
			set
			{
				status = value;
				if (StatusChanged != null)
					StatusChanged(this, EventArgs.Empty);
			}
		}

		Uri IRetrievable.Link
		{
			get { return location; }
		}
	}
}
