/*
 * Identifies an account by Guid and display name. Equality and hashing use only the id, so two
 * instances with different names but the same id compare equal.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class AccountInfo {
		private readonly Guid id;
		private readonly string name;

		public AccountInfo(Guid id, string name) {
			this.id = id;
			this.name = name;
		}

		public Guid Id { get { return this.id; } }
		public string Name { get { return this.name; } }

		public override string ToString() {
			return this.name;
		}

		public override int GetHashCode() {
			return this.id.GetHashCode();
		}

		public override bool Equals(object obj) {
			AccountInfo x = obj as AccountInfo;
			return x != null && x.id == this.id;
		}
	}
}
