using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    /// <summary>
    /// An li is handled as a whole and may not hold another li, so a new item tag closes the open
    /// item.
    /// </summary>
    public sealed class ListItemOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("li"):
                    return OptimalizatorHint.Entire;
            }

            return OptimalizatorHint.None;
        }

        public Boolean CannotBeParentFor(String name)
        {
            switch (name)
            {
                case ("li"):
                    return true;
            }

            return false;
        }
    }
}
