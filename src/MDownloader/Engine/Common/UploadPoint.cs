/*
 * Pairs a provider with an account as one upload destination; upload links refer to these to
 * record where a file went.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class UploadPoint {
		private readonly Guid id;
		private readonly ProviderInfo provider;
		private readonly AccountInfo account;

		public UploadPoint(Guid id, ProviderInfo provider, AccountInfo account) {
			this.id = id;
			this.provider = provider;
			this.account = account;
		}

		public Guid Id { get { return id; } }
		public ProviderInfo Provider { get { return provider; } }
		public AccountInfo Account { get { return account; } }
	}
}
