/*
 * Reads and writes scalar values: strings, enums, Guid, decimal, DateTime and the CLR primitives.
 * Both directions walk the path from start, descending through element segments. An attribute
 * segment ends the walk and uses that attribute; otherwise the value lives in the text of the last
 * element reached. A '*' segment is rejected.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Globalization;
    using System.Linq;

    using System.Xml.Linq;

    #endregion

    /// <summary>
    ///   The primitive data serializer.
    /// </summary>
    internal sealed class PrimitiveDataSerializer : DataSerializer
    {
        #region Constructors and Destructors

        public PrimitiveDataSerializer(Type target)
            : base(target)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override object Read(XElement element, PropertyMap map, int start)
        {
            foreach (var x in map.GetPath().Skip(start))
            {
                if (x.IsElement())
                {
                    element = element.Element(x.Value);
                }

                if (x.IsAttribute())
                {
                    var attribute = element.Attribute(x.Value);
                    // Attribute text is converted with the invariant culture, while element text
                    // goes through ConvertTo with the current culture. So an attribute "1.5"
                    // always reads as 1.5 for a double.
                    return attribute == null ? this.GetDefaultValue() : this.ConvertAttributeTo(attribute.Value);
                }

                if (x.IsVector())
                {
                    throw new InvalidOperationException();
                }

                // The null check follows the attribute check within each segment, so an attribute
                // is only looked up on an element that exists. A missing element and a missing
                // attribute both yield null.
                if (element == null)
                {
                    return this.GetDefaultValue();
                }
            }

            // With an empty path, the text of the element passed in is converted.
            return this.ConvertTo(element.Value);
        }

        public override void Write(XElement element, PropertyMap map, int start, object value)
        {
            foreach (var x in map.GetPath().Skip(start))
            {
                if (x.IsElement())
                {
                    if (element.Element(x.Value) == null)
                    {
                        element.Add(new XElement(x.Value));
                    }

                    element = element.Element(x.Value);
                }

                if (x.IsAttribute())
                {
                    // The raw object is handed to LINQ to XML, which turns it into attribute text;
                    // a null value removes the attribute.
                    element.SetAttributeValue(x.Value, value);
                    return;
                }

                if (x.IsVector())
                {
                    throw new InvalidOperationException();
                }
            }

            // A null value gives null from ChangeType. The XElement.Value setter rejects that, so
            // an empty string is written instead.
            element.Value = this.ConvertFrom(value) ?? string.Empty;
        }

        #endregion

        #region Methods

        private object GetDefaultValue()
        {
            return null;
        }

        /// <summary>
        /// Guid and enums are handled first because Convert.ChangeType cannot produce them from a
        /// string. Enum.Parse is case-sensitive here and also accepts numeric text.
        /// </summary>
        private object ConvertTo(string value)
        {
            if (this.target == typeof(Guid))
            {
                return new Guid(value);
            }

            if (this.target.IsEnum)
            {
                return Enum.Parse(this.target, value, false);
            }

            return Convert.ChangeType(value, this.target);
        }

        private object ConvertAttributeTo(string value)
        {
            if (this.target == typeof(Guid) || this.target.IsEnum)
            {
                return this.ConvertTo(value);
            }

            return Convert.ChangeType(value, this.target, CultureInfo.InvariantCulture);
        }

        private string ConvertFrom(object value)
        {
            // Formats with the current culture, matching how ConvertTo reads element text.
            return (string)Convert.ChangeType(value, typeof(string));
        }

        #endregion
    }
}
