using System;

namespace Draridex.Commons.Aspects.WinForms.ExceptionHandling {

	/// <summary>
	/// Exception handler aspect.
	/// </summary>
	public interface IExceptionHandler {

		/// <summary>
		/// Handles the exception, E.G. logs the exception somewhere.
		/// </summary>
		/// <param name="ex">The exception to handle.</param>
		void Handle(Exception ex);
	}
}
