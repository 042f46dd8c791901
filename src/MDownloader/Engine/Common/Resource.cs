/*
 * Describes one downloadable file at one provider: the provider's Guid, name, size, location and
 * status. One constructor assigns a fresh Guid; the other takes an existing id.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class Resource {
		private readonly Guid id;
		private readonly Guid provider;
		private readonly string name;
		private readonly DataSize size;
		private readonly Uri location;
		private readonly ResourceStatus status;

		/// <summary>
		/// Each call generates a new id, so two resources built from the same values have different
		/// Ids. Resource does not override Equals, so instances compare by reference.
		/// </summary>
		public Resource(Guid provider, string name, DataSize size, Uri location, ResourceStatus status) {
			this.id = Guid.NewGuid();
			this.provider = provider;
			this.name = name;
			this.size = size;
			this.location = location;
			this.status = status;
		}

		public Resource(Guid id, Guid provider, string name, DataSize size, Uri location, ResourceStatus status) {
			this.id = id;
			this.provider = provider;
			this.name = name;
			this.size = size;
			this.location = location;
			this.status = status;
		}

		public Guid Id { get { return this.id; } }
		public Guid Provider { get { return this.provider; } }
		public string Name { get { return this.name; } }
		public DataSize Size { get { return this.size; } }
		public Uri Location { get { return this.location; } }
		public ResourceStatus Status { get { return this.status; } }
	}
}
