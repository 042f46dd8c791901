namespace Html.Engine.Domain.Frames
{
    /// <summary>
    /// A frameset; its frames are its children.
    /// </summary>
    public sealed class FrameSet : Element
    {
        public override ElementType Type
        {
            get { return ElementType.FrameSet; }
        }
    }
}
