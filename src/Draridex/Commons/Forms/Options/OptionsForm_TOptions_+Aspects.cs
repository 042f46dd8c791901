/*
 * Wraps the options form's export, import, commit and tree-selection events. Each forwards to a
 * method without event arguments, except selection, which passes the chosen node.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects;

namespace Draridex.Commons.Forms.Options
{
	partial class OptionsForm<TOptions>
	{
		[ExceptionHandled]
		private void OnExport(object sender, EventArgs e)
		{
			OnExport();
		}

		[ExceptionHandled]
		private void OnImport(object sender, EventArgs e)
		{
			OnImport();
		}

		[ExceptionHandled]
		private void OnCommitConfiguration(object sender, EventArgs e)
		{
			CommitConfiguration();
		}

		[ExceptionHandled]
		private void OnItemSelected(object sender, TreeViewEventArgs e)
		{
			OnSelectionChanged(e.Node);
		}
	}
}
