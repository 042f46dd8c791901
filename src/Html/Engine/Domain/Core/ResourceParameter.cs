namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// A name and value sent with a request, as a query or form field or as a header.
    /// </summary>
    public sealed class ResourceParameter
    {
        public ResourceParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }
}
