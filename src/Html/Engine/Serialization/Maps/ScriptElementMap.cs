/*
 * Maps the script tag to a ScriptElement built entirely at creation. The type attribute gives
 * Language, src gives Source, and the first literal gives Content.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Scripting;
using Html.Engine.Serialization;
using System.Linq;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class ScriptElementMap : ElementMap
    {
        private const String SourceKey = "src";
        private const String TypeKey = "type";

        public override String[] GetNames()
        {
            return new String[] { "script" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            // The type text is stored as the language without translation; Language and Source
            // stay null when their attributes are missing.
            String language = context.GetAttribute(TypeKey);
            String source = context.GetAttribute(SourceKey);
            // Only the first literal is kept; a script with no text gets an empty Content, not
            // null.
            String content = context.GetLiterals().FirstOrDefault();

            return new ScriptElement()
            {
                Language = language,
                Source = source,
                Content = content ?? String.Empty
            };
        }

        public override void Process(Element element, IDeserializationContext context)
        {
            throw new NotImplementedException();
        }
    }
}
