using System;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Binders.NotifyIconElement;

namespace Draridex.Commons.Extensions
{
	/// <summary>
	/// Ties a tray icon to a form; the FormBinder keeps itself in the icon's Tag.
	/// </summary>
	public static class NotifyIconExtensions
	{
		public static void Bind(this NotifyIcon target, Form form)
		{
			new FormBinder(target, form).Enable();
		}

		public static void ShowApplication(this NotifyIcon target)
		{
			((FormBinder)target.Tag).ShowApplication();
		}

		public static void ShowMessage(this NotifyIcon target, string message, TimeSpan period, Action action)
		{
			((FormBinder)target.Tag).ShowMessage(message, period, action);
		}
	}
}
