using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    /// <summary>
    /// A td or th is handled as a whole, and may not hold a tr or another cell, so a stray opening
    /// tag closes the open cell.
    /// </summary>
    public sealed class TableDataOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("td"):
                case ("th"):
                    return OptimalizatorHint.Entire;
            }

            return OptimalizatorHint.None;
        }

        public Boolean CannotBeParentFor(String name)
        {
            switch (name)
            {
                case("tr"):
                case("td"):
                case("th"):
                    return true;
            }

            return false;
        }
    }
}
