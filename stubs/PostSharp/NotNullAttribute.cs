// Stands in for PostSharp.Patterns.Contracts.NotNullAttribute (PostSharp, which is not served). A plain
// marker: nothing weaves it, so it checks nothing.
using System;

namespace PostSharp.Patterns.Contracts
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
