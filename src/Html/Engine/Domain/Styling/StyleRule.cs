using System.Collections.Generic;
using System.Linq;

namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// Styles a stylesheet gives one target; of two styles with the same code the later wins.
    /// </summary>
    public sealed class StyleRule
    {
        private readonly List<Style> styles;

        public StyleRule(IEnumerable<Style> styles)
        {
            this.styles = styles.ToList();
        }

        public Style[] GetStyles()
        {
            return styles.ToArray();
        }

        public Style GetStyle(StylePointcut pointcut)
        {
            return styles.LastOrDefault(style => style.Code == pointcut.Code);
        }
    }
}
