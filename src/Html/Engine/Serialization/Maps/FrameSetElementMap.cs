/*
 * Turns a frameset tag into a new FrameSet without reading any of its attributes, and Process adds
 * nothing after creation.
 */
using Html.Engine.Domain;
using Html.Engine.Domain.Frames;

namespace Html.Engine.Serialization.Maps
{
    /// <summary>
    /// Контейнер контейнера с фреймами.
    /// </summary>
    internal sealed class FrameSetElementMap : ElementMap
    {
        #region Переопределения ElementMap

        public override string[] GetNames()
        {
            return new[] { "frameset" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            return new FrameSet();
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }

        #endregion
    }
}
