/*
 * A node that reports whether it has children and returns them as an array.
 */
using System;

namespace Html.Engine.Domain.Core
{
    public interface IParent<T>
    {
        Boolean HasChildren();
        T[] GetChildren();
    }
}
