/*
 * One space-separated segment of a property path, classified by its first character: uppercase
 * names a child element, lowercase names an attribute, and '*' marks a repeated list. A segment
 * starting with any other character, such as a digit, matches none of the three, and the
 * serializers step over it.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    /// <summary>
    ///   The path element.
    /// </summary>
    internal sealed class PathElement
    {
        private readonly string value;

        public PathElement(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get
            {
                return this.value;
            }
        }

        public bool IsAttribute()
        {
            return char.IsLower(this.value[0]);
        }

        public bool IsElement()
        {
            return char.IsUpper(this.value[0]);
        }

        public bool IsVector()
        {
            return this.value[0] == '*';
        }
    }
}
