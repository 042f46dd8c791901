using System;
using System.Windows.Forms;

namespace Draridex.Commons.Extensions
{
	/// <summary>
	/// Checks of what the user typed, used before saving a form.
	/// </summary>
	public static class TextBoxExtensions
	{
		/// <summary>
		/// Blank text counts as empty.
		/// </summary>
		public static bool IsEmpty(this TextBox textBox)
		{
			return textBox.Text.Trim().Length == 0;
		}

		public static bool IsValidUri(this TextBox textBox)
		{
			Uri uri;
			return Uri.TryCreate(textBox.Text.Trim(), UriKind.Absolute, out uri);
		}

		/// <summary>
		/// Both bounds are included.
		/// </summary>
		public static bool IsNumberBetween(this TextBox textBox, int minimum, int maximum)
		{
			int number;
			return int.TryParse(textBox.Text.Trim(), out number) && number >= minimum && number <= maximum;
		}

		public static int GetNumber(this TextBox textBox)
		{
			return int.Parse(textBox.Text.Trim());
		}
	}
}
