/*
 * Base for download and upload entries. It fixes the id, name and index, leaves the start, stop
 * and finished rules to subclasses, and reads progress, speed and estimate through factories
 * supplied by whoever creates the entry.
 */
using System;

namespace MDownloader.Engine.Common {
	public abstract class Entry {
		private readonly Guid id;
		private readonly string name;
		private readonly int index;

		private readonly Func<Progress> progressFactory;
		private readonly Func<Speed> speedFactory;
		private readonly Func<Estimate> estimateFactory;

		protected Entry(
			Guid id,
			string name,
			int index,
			Func<Progress> progressFactory,
			Func<Speed> speedFactory,
			Func<Estimate> estimateFactory) {
			this.id = id;
			this.name = name;
			this.index = index;
			this.speedFactory = speedFactory;
			this.progressFactory = progressFactory;
			this.estimateFactory = estimateFactory;
		}

		public abstract bool CanBeStarted();
		public abstract bool CanBeStopped();
		public abstract bool IsFinished();

		public Guid Id { get { return this.id; } }
		public string Name { get { return this.name; } }
		public int Index { get { return this.index; } }

		/// <summary>
		/// Each read calls the factory again, so the value can change between reads even though the
		/// entry's own fields are fixed.
		/// </summary>
		public Progress Progress { get { return this.progressFactory(); } }
		public Speed Speed { get { return this.speedFactory(); } }
		public Estimate Estimate { get { return this.estimateFactory(); } }

		public override int GetHashCode() {
			return this.id.GetHashCode();
		}

		/// <summary>
		/// Entries are equal when their ids match, regardless of name or concrete subclass.
		/// </summary>
		public override bool Equals(object obj) {
			Entry x = obj as Entry;
			return x != null && x.id == this.id;
		}
	}
}
