namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// One style property and its value, such as "color" and "red".
    /// </summary>
    public sealed class Style
    {
        public Style(string code, string value)
        {
            Code = code;
            Value = value;
        }

        public string Code { get; private set; }
        public string Value { get; private set; }
    }
}
