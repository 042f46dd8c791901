/*
 * Describes a hosting provider by Guid, name and capability flags, with static ids for three known
 * providers. Equality and hashing use only the id, matching how resources and download details
 * refer to providers by Guid.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class ProviderInfo {
		/// <summary>
		/// Fixed provider ids that code can compare against a resource's provider Guid.
		/// </summary>
		public static readonly Guid Megaupload = new Guid("{E763DB07-490F-4cb1-BEAA-330CCA715784}");
		public static readonly Guid Rapidshare = new Guid("{A80B5422-8E25-4078-9607-A6C7E014F99A}");
		public static readonly Guid Uploading = new Guid("{03051B43-EE64-481c-A3AA-EEF730C27E37}");

		private readonly Guid id;
		private readonly string name;
		private readonly ProviderFlag flags;

		public ProviderInfo(Guid id, string name, ProviderFlag flags) {
			this.id = id;
			this.name = name;
			this.flags = flags;
		}

		public Guid Id { get { return this.id; } }
		public string Name { get { return this.name; } }

		/// <summary>
		/// True only when the Resumable bit is set.
		/// </summary>
		public bool IsResumable() {
			return (this.flags & ProviderFlag.Resumable) == ProviderFlag.Resumable;
		}

		public override string ToString() {
			return name;
		}

		public override int GetHashCode() {
			return this.id.GetHashCode();
		}

		public override bool Equals(object obj) {
			ProviderInfo x = obj as ProviderInfo;
			return x != null && x.id == this.id;
		}
	}
}
