/*
 * Builder base that, like the command base, converts the untyped selection to T[] before calling
 * OnIsAvailable and OnBuild. Subclasses therefore decide availability and build elements from
 * typed context. Handle shows exception messages in a box owned by the constructor's form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;

namespace Draridex.Commons.Extensions.Commands
{
    public abstract class CommandBuilderBase<TOwner,TElement,T> : ICommandBuilder<TOwner, TElement>, IExceptionHandler where T : class
    {
        protected Form owner;

        protected CommandBuilderBase(Form owner)
        {
            this.owner = owner;
        }

        protected abstract bool OnIsAvailable(T[] context);

        protected abstract IEnumerable<TElement> OnBuild(T[] context, TOwner owner);

        [ExceptionHandled]
        public bool IsAvailable(object context)
        {
            return OnIsAvailable(GetContext(context));
        }

        public virtual bool IsStatic()
        {
            return false;
        }

        [ExceptionHandled]
        public TElement[] Build(object context, TOwner owner)
        {
            // The TOwner parameter shadows the form field. ToArray runs the builder's sequence
            // now, inside this call.
            return OnBuild(GetContext(context), owner).ToArray();
        }

        void IExceptionHandler.Handle(Exception ex)
        {
            MessageBox.Show(owner, ex.Message, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private T[] GetContext(object context)
        {
            // Needs an object[], and its elements are cast to T one by one.
            return Array.ConvertAll<object, T>((object[])context, delegate(object x) { return (T)x; });
        }
    }
}
