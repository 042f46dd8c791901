/*
 * Kinds of domain element, numbered implicitly from zero in declaration order, so Page is 0.
 */
namespace Html.Engine.Domain
{
    public enum ElementType
    {
        Page,
        Link,
        Cell,
        Literal,
        Table,
        Image,
        Container,
        Control,
        Form,
        Script,
        Frame,
        FrameSet,
        Style
    }
}
