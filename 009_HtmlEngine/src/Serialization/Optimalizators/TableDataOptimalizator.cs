using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    /// <summary>
    /// A td is handled as a whole, and a td may not hold a tr or another td, so a stray opening tag
    /// closes the open cell.
    /// </summary>
    public sealed class TableDataOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("td"):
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
                    return true;
            }

            return false;
        }
    }
}
