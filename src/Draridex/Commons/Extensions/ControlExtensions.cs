using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Draridex.Commons.Extensions
{
	public static class ControlExtensions
	{
		/// <summary>
		/// Named values kept beside a control, apart from its Tag, which binders already use.
		/// </summary>
		private static readonly ConditionalWeakTable<Control, Dictionary<string, object>> tags = new ConditionalWeakTable<Control, Dictionary<string, object>>();

		/// <summary>
		/// True inside a designer: the control or one of its parents is sited in design mode.
		/// </summary>
		public static bool IsDesignMode(this Control control)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return true;

			for (Control current = control; current != null; current = current.Parent)
			{
				if (current.Site != null && current.Site.DesignMode)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the default value when nothing is stored under the id.
		/// </summary>
		public static T GetTag<T>(this Control control, string id)
		{
			object value;
			return tags.GetOrCreateValue(control).TryGetValue(id, out value) ? (T)value : default(T);
		}

		public static void SetTag<T>(this Control control, string id, T value)
		{
			tags.GetOrCreateValue(control)[id] = value;
		}

		public static void RemoveTag<T>(this Control control, string id)
		{
			tags.GetOrCreateValue(control).Remove(id);
		}
	}
}
