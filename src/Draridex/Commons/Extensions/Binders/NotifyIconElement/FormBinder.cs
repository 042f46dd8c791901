/*
 * Ties a form to a tray icon: minimizing hides the form, double-clicking the icon shows it again
 * in its last non-minimized window state, and a balloon message can carry an action run once if
 * the balloon is clicked. Enable and Disable attach and detach the four handlers.
 */
using System;
using System.Windows.Forms;

namespace Draridex.Commons.Extensions.Binders.NotifyIconElement
{
	internal sealed class FormBinder: IBinder
	{
		private NotifyIcon icon;
		private Form form;
		/// <summary>
		/// Last non-minimized window state, updated on Resize and restored by ShowApplication.
		/// </summary>
		private FormWindowState state;
		private Action action;

		public FormBinder(NotifyIcon icon, Form form)
		{
			this.icon = icon;
			this.icon.Tag = this;
			this.icon.Text = form.Text;
			this.form = form;

			this.state = form.WindowState;
		}

		public void Enable()
		{
			form.Resize += OnResize;
			icon.BalloonTipClicked += OnBalloonClicked;
			icon.BalloonTipClosed += OnBalloonClosed;
			icon.DoubleClick += OnDoubleClick;
		}

		public void Disable()
		{
			form.Resize -= OnResize;
			icon.BalloonTipClicked -= OnBalloonClicked;
			icon.BalloonTipClosed -= OnBalloonClosed;
			icon.DoubleClick -= OnDoubleClick;
		}

		public void ShowApplication()
		{
			// Mono's Show raises Resize with the state still minimized; hiding then would leave the
			// window shown with its menu bar and toolbar dead.
			form.Resize -= OnResize;
			form.Show();
			form.WindowState = state;
			form.Resize += OnResize;
		}

		public void ShowMessage(string message, TimeSpan period, Action action)
		{
			// Example: 2.5 seconds gives 2500 ms; periods beyond the int range make
			// Convert.ToInt32 throw.
			int msecs = Convert.ToInt32(Math.Round(period.TotalMilliseconds));

			// Only the latest action is kept; a newer message replaces one still pending.
			this.action = action;
			icon.ShowBalloonTip(msecs, form.Text, message, ToolTipIcon.Info);
		}

		private void OnResize(object sender, EventArgs e)
		{
			if (form.WindowState == FormWindowState.Minimized)
				form.Hide();
			else
				state = form.WindowState;
		}

		private void OnBalloonClicked(object sender, EventArgs e)
		{
			if (action != null)
			{
				action();
				// Cleared so the action runs at most once per message.
				action = null;
			}
		}

		private void OnBalloonClosed(object sender, EventArgs e)
		{
			// A balloon closed without a click drops its action.
			action = null;
		}

		private void OnDoubleClick(object sender, EventArgs e)
		{
			ShowApplication();
		}
	}
}
