/*
 * Marks as Leaf the one node name given at construction, compared with ==, which is ordinal and
 * case-sensitive, and gives None for any other name. CannotBeParentFor refuses every child name.
 */
using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    public sealed class LeafNodeOptimalizator : IOptimalizator
    {
        private String node;

        public LeafNodeOptimalizator(String node)
        {
            this.node = node;
        }

        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            if (name == node)
                return OptimalizatorHint.Leaf;

            return OptimalizatorHint.None;
        }

        /// <summary>
        /// Returns true for every name, including ones this instance never marks as Leaf.
        /// </summary>
        public bool CannotBeParentFor(String name)
        {
            return true;
        }
    }
}
