/*
 * A child node that reports attachability, its TParent owner and its TRoot root.
 */
using System;

namespace Html.Engine.Domain.Core
{
    public interface IChildren<TParent, TRoot>
    {
        Boolean CanBeAttached();
        Boolean HasOwner();
        TParent GetOwner();
        TRoot GetRoot();
    }
}
