using System.Linq;

namespace Html.Engine.Domain.Styling
{
    public abstract class Stylesheet
    {
        /// <summary>
        /// Null when no rule of this stylesheet matches the target.
        /// </summary>
        public abstract StyleRule GetRule(IStylable target);

        /// <summary>
        /// Later rules override earlier ones; null for no rules.
        /// </summary>
        public static StyleRule Merge(StyleRule[] rules)
        {
            if(rules.Length == 0)
                return null;

            return new StyleRule(rules.SelectMany(rule => rule.GetStyles()));
        }
    }
}
