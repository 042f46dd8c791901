/*
 * Event data carrying the single resource an event concerns.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class ResourceEventArgs : EventArgs {
		private readonly Resource resource;

		public ResourceEventArgs(Resource resource) {
			this.resource = resource;
		}

		public Resource Resource { get { return this.resource; } }
	}
}
