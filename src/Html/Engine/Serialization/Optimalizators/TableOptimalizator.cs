/*
 * Hints that a table is handled Entire, whatever its owners; every other name gets None.
 * CannotBeParentFor always returns false, so no child name is refused.
 */
using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    public sealed class TableOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("table"):
                    return OptimalizatorHint.Entire;
            }

            return OptimalizatorHint.None;
        }

        public bool CannotBeParentFor(String name)
        {
            return false;
        }
    }
}
