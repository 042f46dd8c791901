using System;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using MDownloader.Hostings.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// Options page of a provider: one row per account, login and password; a new row adds one.
	/// A row keeps its account's id, so upload points stay on their account.
	/// </summary>
	public sealed class AccountsControl : UserControl, IConfigurator<AccountsSection>
	{
		private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

		public AccountsControl()
		{
			grid.Columns.Add("Login", "Login");
			grid.Columns.Add("Password", "Password");
			grid.CellFormatting += OnCellFormatting;
			Controls.Add(grid);
		}

		private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == 1 && e.Value != null)
				e.Value = new string('*', e.Value.ToString().Length);
		}

		void IConfigurator<AccountsSection>.Load(AccountsSection section)
		{
			grid.Rows.Clear();
			foreach (var account in section.GetAccounts())
				grid.Rows[grid.Rows.Add(account.Login, account.Password)].Tag = account.Id;
		}

		void IConfigurator<AccountsSection>.Save(AccountsSection section)
		{
			var accounts = from DataGridViewRow row in grid.Rows
						   where !row.IsNewRow && !string.IsNullOrEmpty(row.Cells[0].Value as string)
						   select new HostingAccount(row.Tag is Guid ? (Guid)row.Tag : Guid.NewGuid(), (string)row.Cells[0].Value, (row.Cells[1].Value as string) ?? string.Empty);
			section.SetAccounts(accounts.ToArray());
		}
	}
}
