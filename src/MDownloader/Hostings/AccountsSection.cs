using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Mapping;
using MDownloader.Hostings.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// The accounts of one provider; its id is the provider's. The parameterless ctor serves
	/// FindSectionById when nothing is stored yet.
	/// </summary>
	public sealed class AccountsSection : IConfigurationSection
	{
		private readonly Guid id;
		private readonly string code;
		private List<HostingAccount> accounts = new List<HostingAccount>();

		/// <summary>
		/// The id and code stay at their defaults.
		/// </summary>
		public AccountsSection()
		{
		}

		public AccountsSection(Guid id, string code)
		{
			this.id = id;
			this.code = code;
		}

		public HostingAccount[] GetAccounts()
		{
			// Returns a copy, so callers cannot change the stored list.
			return accounts.ToArray();
		}

		public void SetAccounts(HostingAccount[] accounts)
		{
			// The array is copied, so later changes to it are not seen. A null array makes ToList
			// throw ArgumentNullException.
			this.accounts = accounts.ToList();
		}

		public Guid Id
		{
			get { return id; }
		}

		string IConfigurationSection.Code
		{
			get { return code; }
		}

		bool IConfigurationSection.HasSubsections()
		{
			return false;
		}

		IConfigurationSection[] IConfigurationSection.GetSubsections()
		{
			// Returns an empty array, not null.
			return new IConfigurationSection[] {};
		}

		void IConfigurationSection.Load(XElement data)
		{
			new SectionMapper<AccountsSection>().Load(this, data);
		}

		void IConfigurationSection.Save(XElement data)
		{
			new SectionMapper<AccountsSection>().Save(this, data);
		}
	}
}
