/*
 * Base for builders whose availability and output ignore the selection. IsAvailable and Build
 * discard their context argument and defer to the abstract hooks. Handle reports exceptions in a
 * box owned by the constructor's form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using System.Linq;

namespace Draridex.Commons.Extensions.Commands
{
    public abstract class CommandBuilderBase<TOwner,TElement> : ICommandBuilder<TOwner,TElement>, IExceptionHandler
    {
        protected Form owner;

        protected CommandBuilderBase(Form owner)
        {
            this.owner = owner;
        }

        protected abstract bool OnIsAvailable();

        protected abstract IEnumerable<TElement> OnBuild(TOwner owner);

        [ExceptionHandled]
        public bool IsAvailable(object context)
        {
            return OnIsAvailable();
        }

        public virtual bool IsStatic()
        {
            return false;
        }

        [ExceptionHandled]
        public TElement[] Build(object context, TOwner owner)
        {
            // The TOwner passed here, not the form field, reaches OnBuild. ToArray enumerates any
            // deferred sequence inside this call.
            return OnBuild(owner).ToArray();
        }

        void IExceptionHandler.Handle(Exception ex)
        {
            MessageBox.Show(owner, ex.Message, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
