/*
 * Hints that a tr is handled Entire and reports tr as a child name it cannot parent, so a row is
 * refused inside a row. Every other name gets None and is allowed.
 */
using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    public sealed class TableRowOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("tr"):
                    return OptimalizatorHint.Entire;
            }

            return OptimalizatorHint.None;
        }

        /// <summary>
        /// Only tr is refused; td, th and every other name return false here.
        /// </summary>
        public Boolean CannotBeParentFor(String name)
        {
            switch (name)
            {
                case("tr"):
                    return true;
            }

            return false;
        }
    }
}
