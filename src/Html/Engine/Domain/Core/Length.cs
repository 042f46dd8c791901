using System;
using System.Globalization;

namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// A size such as "100", "100px" or "50%".
    /// </summary>
    public sealed class Length
    {
        public Length(double value, UnitMeasure unit)
        {
            Value = value;
            Unit = unit;
        }

        public double Value { get; private set; }
        public UnitMeasure Unit { get; private set; }

        /// <summary>
        /// Null for a missing or unreadable value.
        /// </summary>
        public static Length Parse(string data)
        {
            if(String.IsNullOrWhiteSpace(data))
                return null;

            data = data.Trim().ToLowerInvariant();
            // Only a trailing '%' makes a percentage; "100px" and "100" both get the default unit.
            var unit = data.EndsWith("%") ? UnitMeasure.Percent : UnitMeasure.Default;

            double value;
            // Any trailing '%', 'p' and 'x' characters are stripped. "50%" gives 50 percent and
            // "100px" gives 100. The invariant culture reads "1.5" alike in every locale.
            if(Double.TryParse(data.TrimEnd('%', 'p', 'x'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) == false)
                return null;

            return new Length(value, unit);
        }
    }
}
