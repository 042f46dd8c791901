using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Tests.CommonsUi
{
	/// <summary>
	/// Drives forms under Xvfb: answers the modal dialogs a call opens, pumps messages while
	/// waiting, and reaches the Mono dialog parts no public member exposes.
	/// </summary>
	internal static class Ui
	{
		/// <summary>
		/// Runs the call and hands each modal form it opens to the next answer, on this thread's
		/// message loop; a form still open after 20 s is closed so no test hangs.
		/// </summary>
		public static void Answer(Action call, params Action<Form>[] answers)
		{
			var queue = new Queue<Action<Form>>(answers);
			var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			var deadline = DateTime.Now.AddSeconds(20);
			Exception failure = null;
			using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal).ToArray())
					{
						if (DateTime.Now > deadline)
							form.Close();
						else if (queue.Count > 0 && seen.Add(form))
							form.BeginInvoke(Guard(queue.Dequeue(), e => failure = failure ?? e), form);
					}
				};
				timer.Start();
				call();
			}
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}

		/// <summary>
		/// A failed answer closes its form and is rethrown once the call returns.
		/// </summary>
		private static Action<Form> Guard(Action<Form> answer, Action<Exception> failed)
		{
			return form =>
			{
				try
				{
					answer(form);
				}
				catch (Exception e)
				{
					failed(e);
					form.Close();
				}
			};
		}

		/// <summary>
		/// Types the path into a file dialog and presses its Open/Save button.
		/// </summary>
		public static void ChooseFile(Form dialog, string path)
		{
			object owner = Field(dialog, "owner");
			((ComboBox)Field(owner, "fileNameComboBox")).Text = path;
			((Button)Field(owner, "openSaveButton")).PerformClick();
		}

		/// <summary>
		/// Xvfb has no window manager, so Mono never sees a window minimised: this sets the state
		/// Mono reads back for the Resize a window manager's answer would raise. Held, it stays
		/// minimised until Restored, as a window manager keeps it until it restores the window.
		/// </summary>
		public static void Minimise(Form form, bool held = false)
		{
			CachedState(form, FormWindowState.Minimized);
			Call(form, "OnResize", EventArgs.Empty);
			if (!held)
				Restored(form);
		}

		/// <summary>
		/// Unknown again, so the next read asks the X server.
		/// </summary>
		public static void Restored(Form form)
		{
			CachedState(form, (FormWindowState)(-1));
		}

		private static void CachedState(Form form, FormWindowState value)
		{
			var hwnd = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
			object window = hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { form.Handle });
			hwnd.GetField("cached_window_state", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(window, value);
		}

		public static string MessageText(Form box)
		{
			return (string)Field(box, "msgbox_text");
		}

		public static void WaitFor(Func<bool> condition)
		{
			var deadline = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		private static object Field(object target, string name)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return field.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}
	}
}
