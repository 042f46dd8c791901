using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Forms
{
    /// <summary>
    /// An input or textarea of a form.
    /// </summary>
    public abstract class Control : Element
    {
        /// <summary>
        /// Set only within this assembly.
        /// </summary>
        public string Name { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Control; }
        }
    }

    /// <summary>
    /// Text boxes and plain buttons keep their text; hidden fields and submit buttons keep their
    /// value.
    /// </summary>
    public sealed class PlainTextBox : Control
    {
        public string Text { get; internal set; }
    }

    public sealed class PasswordBox : Control
    {
        public string Text { get; internal set; }
    }

    public sealed class SimpleButton : Control
    {
        public string Text { get; internal set; }
    }

    public sealed class Hidden : Control
    {
        public string Value { get; internal set; }
    }

    public sealed class SubmitButton : Control
    {
        public string Value { get; internal set; }
    }

    /// <summary>
    /// An image button carries alternative text and a source link instead of a value.
    /// </summary>
    public sealed class ImageButton : Control
    {
        public string Alternative { get; internal set; }
        public Link Source { get; internal set; }
    }

    /// <summary>
    /// These kinds carry only the name of their control.
    /// </summary>
    public sealed class ResetButton : Control
    {
    }

    public sealed class FileBrowser : Control
    {
    }

    public sealed class CheckBox : Control
    {
    }

    public sealed class RadioButton : Control
    {
    }
}
