/*
 * Base for commands that belong to a form: CanExecute and Execute ignore their context and
 * delegate to the abstract OnCanExecute and OnExecute, both marked ExceptionHandled. Its Handle
 * shows an error message box owned by the form and titled with the form's text.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;

namespace Draridex.Commons.Extensions.Commands
{
	public abstract class CommandBase: ICommand, IExceptionHandler
	{
		protected readonly Form owner;

		protected CommandBase(Form owner)
		{
			this.owner = owner;
		}

		#region ICommand 成员

		[ExceptionHandled]
		public bool CanExecute(object context)
		{
			// The context argument is dropped, so subclasses decide only from their own state.
			return OnCanExecute();
		}

		[ExceptionHandled]
		public void Execute(object context)
		{
			OnExecute();
		}

		#endregion

		#region IExceptionHandler 成员

		void IExceptionHandler.Handle(Exception ex)
		{
			MessageBox.Show(owner, ex.Message, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#endregion

		protected abstract bool OnCanExecute();

		protected abstract void OnExecute();
	}
}
