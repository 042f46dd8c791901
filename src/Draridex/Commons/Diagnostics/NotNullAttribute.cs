using System;

namespace Draridex.Commons.Diagnostics
{
    /// <summary>
    /// Marks a parameter as expected not to be null; it checks nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
