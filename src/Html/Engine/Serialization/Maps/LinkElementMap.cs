/*
 * Maps the a tag to a LinkElement whose Target comes from href. Nested content is not processed.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Serialization;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class LinkElementMap : ElementMap
    {
        private const String HrefKey = "href";

        public override String[] GetNames()
        {
            return new String[] {"a"};
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            // href goes to Link.Parse exactly as read, even when missing or empty, unlike the img
            // map, which checks first.
            String href = context.GetAttribute(HrefKey);

            return new LinkElement()
            {
                Target = Link.Parse(href)
            };
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }
    }
}
