/*
 * Turns a frame tag into a Frame holding the frame's name and its src attribute as a Link; Process
 * adds nothing after creation.
 */
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Frames;

namespace Html.Engine.Serialization.Maps
{
    /// <summary>
    /// Обертка свойства <see cref="Frame"/>.
    /// </summary>
    internal sealed class FrameElementMap : ElementMap
    {
        private const string NameKey = "name";
        private const string SourceKey = "src";

        #region Переопределения ElementMap

        public override string[] GetNames()
        {
            return new[] { "frame" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            string name = context.GetAttribute(NameKey);
            string source = context.GetAttribute(SourceKey);
            // The source is wrapped by calling the Link constructor directly, whereas the form and
            // image-button maps go through Link.Parse.
            return new Frame { Name = name, Source = new Link(source) };
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }

        #endregion
    }
}
