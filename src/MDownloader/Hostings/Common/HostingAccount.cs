using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// A login on a hosting site. The field names are those of the ctor parameters, as the section
	/// mapping of AccountsSection requires.
	/// </summary>
	public sealed class HostingAccount
	{
		private readonly Guid id;
		private readonly string login;
		private readonly string password;

		public HostingAccount(Guid id, string login, string password)
		{
			this.id = id;
			this.login = login;
			this.password = password;
		}

		public Guid Id
		{
			get { return id; }
		}

		public string Login
		{
			get { return login; }
		}

		public string Password
		{
			get { return password; }
		}
	}
}
