/*
 * Exposes an element's id, its class name and its Style for a given StylePointcut.
 */
using System;

namespace Html.Engine.Domain.Styling
{
    public interface IStylable
    {
        String GetId();
        String GetClassName();
        Style GetStyle(StylePointcut pointcut);
    }
}
