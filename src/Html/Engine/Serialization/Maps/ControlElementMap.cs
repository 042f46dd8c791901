/*
 * Turns input and textarea tags into form control objects. OnCreate dispatches on the element
 * name, and OnCreateInput then dispatches on the lowercased type attribute to one of the OnCreate
 * factories. Every control that results passes through ProcessCoreControlAttributes, which copies
 * the name attribute onto it. Process adds nothing after creation.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Forms;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class ControlElementMap : ElementMap
    {
        private const string AlternativeKey = "alt";
        private const string NameKey = "name";
        private const string SourceKey = "src";
        private const string TypeKey = "type";
        private const string ValueKey = "value";

        #region Переопределения ElementMap

        public override string[] GetNames()
        {
            return new[] { "input", "textarea" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            // Only the two names from GetNames are handled; any other element name reaching this
            // map throws NotSupportedException. A textarea is built like a plain text box, so its
            // Text comes from a value attribute, not from the text between its tags.
            switch (context.GetElementName())
            {
                case "input": return this.OnCreateInput(context);
                case "textarea": return this.ProcessCoreControlAttributes(this.OnCreatePlainTextBox(context), context);
            }

            throw new NotSupportedException();
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }

        #endregion

        #region Private code

        private Element OnCreateInput(IDeserializationContext context)
        {
            // A missing type attribute becomes the empty string and the value is lowercased, so
            // type="Password" selects "password" and an input with no type falls into the first
            // case.
            string type = (context.GetAttribute(TypeKey) ?? "").ToLower();
            switch (type)
            {
                case "":
                case "textbox":
                case "text":
                    return this.ProcessCoreControlAttributes(this.OnCreatePlainTextBox(context), context);
                case "password":
                    return this.ProcessCoreControlAttributes(this.OnCreatePasswordBox(context), context);
                case "hidden":
                    return this.ProcessCoreControlAttributes(this.OnCreateHidden(context), context);
                case "button":
                    return this.ProcessCoreControlAttributes(this.OnCreateSimpleButton(context), context);
                case "image":
                    return this.ProcessCoreControlAttributes(this.OnCreateImageButton(context), context);
                case "submit":
                    return this.ProcessCoreControlAttributes(this.OnCreateSubmitButton(context), context);
                case "reset":
                    return this.ProcessCoreControlAttributes(this.OnCreateResetButton(context), context);
                case "file":
                    return this.ProcessCoreControlAttributes(this.OnCreateFileBrowser(context), context);
                case "checkbox":
                    return this.ProcessCoreControlAttributes(this.OnCreateCheckBox(context), context);
                case "radio":
                    return this.ProcessCoreControlAttributes(this.OnCreateRadioButton(context), context);
                // Any type not listed above, for example "email", also yields a plain text box
                // rather than an error.
                default:
                    return this.ProcessCoreControlAttributes(this.OnCreatePlainTextBox(context), context);
            }
        }

        /// <summary>
        /// Applies the attribute shared by all controls, currently only name, copied as the context
        /// returns it. It returns the same instance so that it can wrap each factory call.
        /// </summary>
        private Control ProcessCoreControlAttributes(Control control, IDeserializationContext context)
        {
            control.Name = context.GetAttribute(NameKey);
            return control;
        }

        private Control OnCreatePlainTextBox(IDeserializationContext context)
        {
            // Only this factory replaces a missing value with an empty string; the password,
            // hidden, button and submit factories pass the attribute result through unchanged.
            string value = context.GetAttribute(ValueKey) ?? string.Empty;
            return new PlainTextBox { Text = value };
        }

        private Control OnCreatePasswordBox(IDeserializationContext context)
        {
            string value = context.GetAttribute(ValueKey);
            return new PasswordBox { Text = value };
        }

        private Control OnCreateHidden(IDeserializationContext context)
        {
            string value = context.GetAttribute(ValueKey);
            return new Hidden { Value = value };
        }

        private Control OnCreateSimpleButton(IDeserializationContext context)
        {
            string value = context.GetAttribute(ValueKey);
            return new SimpleButton { Text = value };
        }

        private Control OnCreateImageButton(IDeserializationContext context)
        {
            // Image buttons read alt and src instead of value, and src is turned into a Link
            // through Link.Parse.
            string alternative = context.GetAttribute(AlternativeKey);
            string source = context.GetAttribute(SourceKey);
            return new ImageButton { Alternative = alternative, Source = Link.Parse(source) };
        }

        private Control OnCreateSubmitButton(IDeserializationContext context)
        {
            string value = context.GetAttribute(ValueKey);
            return new SubmitButton { Value = value };
        }

        private Control OnCreateResetButton(IDeserializationContext context)
        {
            // Reset, file, checkbox and radio controls read no attributes of their own here; only
            // the name set by ProcessCoreControlAttributes is carried over.
            return new ResetButton();
        }

        private Control OnCreateFileBrowser(IDeserializationContext context)
        {
            return new FileBrowser();
        }

        private Control OnCreateCheckBox(IDeserializationContext context)
        {
            return new CheckBox();
        }

        private Control OnCreateRadioButton(IDeserializationContext context)
        {
            return new RadioButton();
        }

        #endregion
    }
}
