namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// Names a style property, such as "color".
    /// </summary>
    public sealed class StylePointcut
    {
        public StylePointcut(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }
}
