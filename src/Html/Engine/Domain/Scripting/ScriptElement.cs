namespace Html.Engine.Domain.Scripting
{
    /// <summary>
    /// A script. Its content is read whole when it is created, and its children are never walked.
    /// </summary>
    public sealed class ScriptElement : Element
    {
        public string Language { get; internal set; }
        public string Source { get; internal set; }
        public string Content { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Script; }
        }
    }
}
