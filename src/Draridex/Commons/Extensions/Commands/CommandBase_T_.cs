/*
 * Base for commands over a typed selection. CanExecute and Execute convert the untyped context to
 * T[] and call the abstract hooks. Handle shows an exception's message in a box owned by the
 * constructor's form.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;

namespace Draridex.Commons.Extensions.Commands
{
    public abstract class CommandBase<T> : ICommand, IExceptionHandler where T : class
    {
        protected readonly Form owner;

        protected CommandBase(Form owner)
        {
            this.owner = owner;
        }

        protected abstract bool OnCanExecute(T[] context);

        protected abstract void OnExecute(T[] context);

        [ExceptionHandled]
        public bool CanExecute(object context)
        {
            return OnCanExecute(GetContext(context));
        }

        [ExceptionHandled]
        public void Execute(object context)
        {
            OnExecute(GetContext(context));
        }

        void IExceptionHandler.Handle(Exception ex)
        {
            MessageBox.Show(owner, ex.Message, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private T[] GetContext(object context)
        {
            // Context must be an object[]. Each element is cast to T, so an element of the wrong
            // type throws.
            return Array.ConvertAll<object, T>((object[])context, delegate(object x) { return (T)x; });
        }
    }
}
