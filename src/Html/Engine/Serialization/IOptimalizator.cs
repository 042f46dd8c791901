/*
 * Gives a hint for a node from its owners and name, and reports which child names it refuses.
 */
using System;

namespace Html.Engine.Serialization
{
    public interface IOptimalizator
    {
        OptimalizatorHint GetHint(String[] owners, String name);
        Boolean CannotBeParentFor(String name);
    }
}
