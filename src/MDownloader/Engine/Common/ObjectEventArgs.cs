/*
 * Generic event data carrying one target object; the constraint limits it to reference types.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class ObjectEventArgs<TObject> : EventArgs where TObject : class {
		private readonly TObject target;

		public ObjectEventArgs(TObject target) {
			this.target = target;
		}

		public TObject Target { get { return this.target; } }
	}
}
