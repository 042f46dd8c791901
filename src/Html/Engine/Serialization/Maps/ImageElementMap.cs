/*
 * Maps the img tag to an Image whose Source comes from src. Nested content is not processed.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class ImageElementMap : ElementMap
    {
        private const String SourceKey = "src";

        public override String[] GetNames()
        {
            return new String[] { "img" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            Image image = new Image();

            String source = context.GetAttribute(SourceKey);
            // Source stays unset when src is missing or empty, so Link.Parse never sees null or
            // empty text here.
            if (!String.IsNullOrEmpty(source))
                image.Source = Link.Parse(source);

            return image;
        }

        /// <summary>
        /// An image takes no nested content, so nothing is done here.
        /// </summary>
        public override void Process(Element element, IDeserializationContext context)
        {
        }
    }
}
