using System;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Optimalizators
{
    /// <summary>
    /// A p is handled as a whole and may not hold a block, so a new paragraph, list, table or
    /// section tag closes the open paragraph.
    /// </summary>
    public sealed class ParagraphOptimalizator : IOptimalizator
    {
        public OptimalizatorHint GetHint(String[] owners, String name)
        {
            switch (name)
            {
                case ("p"):
                    return OptimalizatorHint.Entire;
            }

            return OptimalizatorHint.None;
        }

        public Boolean CannotBeParentFor(String name)
        {
            switch (name)
            {
                case ("p"):
                case ("div"):
                case ("h1"):
                case ("h2"):
                case ("h3"):
                case ("pre"):
                case ("ul"):
                case ("ol"):
                case ("li"):
                case ("table"):
                case ("form"):
                    return true;
            }

            return false;
        }
    }
}
