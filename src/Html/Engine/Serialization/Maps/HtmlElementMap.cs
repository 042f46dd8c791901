/*
 * Maps the html tag to a Page and fills it from nested head and body nodes. OnCreate makes an
 * empty Page. Process then dispatches on the context path, joined with dots. head.meta adds
 * metadata, head.title sets the title, head.link adds a reference and body sets the background.
 * Any other path is ignored. A link's rel text becomes ReferenceRelationship flags through a
 * static table of words.
 */
using System.Collections.Generic;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Meta;
using Html.Engine.Serialization;
using System;
using System.Linq;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class HtmlElementMap : ElementMap
    {
        /// <summary>
        /// Maps rel words to flags; it is filled once by the static constructor and only read
        /// afterwards. The default Dictionary comparer is case-sensitive.
        /// </summary>
        private static IDictionary<String, ReferenceRelationship> ReferenceRelationshipMap;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so repeating a word here would make the type
        /// initializer fail and the map unusable.
        /// </summary>
        static HtmlElementMap()
        {
            ReferenceRelationshipMap = new Dictionary<String, ReferenceRelationship>();

            ReferenceRelationshipMap.Add("alternate", ReferenceRelationship.Alternate);
            ReferenceRelationshipMap.Add("bookmark", ReferenceRelationship.Bookmark);
            ReferenceRelationshipMap.Add("chapter", ReferenceRelationship.Chapter);
            ReferenceRelationshipMap.Add("content", ReferenceRelationship.Content);
            ReferenceRelationshipMap.Add("copyright", ReferenceRelationship.Copyright);
            // The rel word "other" maps to Custom rather than to a flag of its own.
            ReferenceRelationshipMap.Add("other", ReferenceRelationship.Custom);
            ReferenceRelationshipMap.Add("glossary", ReferenceRelationship.Glossary);
            ReferenceRelationshipMap.Add("help", ReferenceRelationship.Help);
            ReferenceRelationshipMap.Add("icon", ReferenceRelationship.Icon);
            ReferenceRelationshipMap.Add("index", ReferenceRelationship.Index);
            ReferenceRelationshipMap.Add("license", ReferenceRelationship.License);
            ReferenceRelationshipMap.Add("next", ReferenceRelationship.Next);
            // The rel word is "prev", while the flag is named Previous.
            ReferenceRelationshipMap.Add("prev", ReferenceRelationship.Previous);
            ReferenceRelationshipMap.Add("section", ReferenceRelationship.Section);
            ReferenceRelationshipMap.Add("start", ReferenceRelationship.Start);
            ReferenceRelationshipMap.Add("stylesheet", ReferenceRelationship.Stylesheet);
            ReferenceRelationshipMap.Add("subsection", ReferenceRelationship.Subsection);
        }
        
        private const String HttpEquivKey = "http-equiv";
        private const String NameKey = "name";
        private const String ContentKey = "content";
        private const String SchemaKey = "scheme";
        private const String LanguageKey = "language";
        private const String HyperlinkKey = "href";
        private const String TypeKey = "type";
        private const String RelationshipKey = "rel";
        private const String TitleKey = "title";
        private const String BackgroundKey = "background";

        /// <summary>
        /// This map is registered for the html tag only.
        /// </summary>
        public override String[] GetNames()
        {
            return new[] { "html" };
        }

        /// <summary>
        /// No attributes are read at creation; Process fills everything in.
        /// </summary>
        protected override Element OnCreate(IDeserializationContext context)
        {
            return new Page();
        }

        /// <summary>
        /// Each handler casts element to Page, so this map only works with the Page that OnCreate
        /// made.
        /// </summary>
        public override void Process(Element element, IDeserializationContext context)
        {
            switch (JoinPath(context.GetPath()))
            {
                case("head.meta"):
                    this.ProcessMetadata((Page)element, context);
                    break;

                case ("head.title"):
                    this.ProcessTitle((Page)element, context);
                    break;

                case ("head.link"):
                    this.ProcessLink((Page)element, context);
                    break;

                case("body"):
                    this.ProcessBody((Page)element, context);
                    break;
            }
        }

        /// <summary>
        /// A meta with a non-empty http-equiv becomes Mime metadata keyed by that value, and the
        /// method stops. Otherwise the meta becomes Custom metadata keyed by name. For example,
        /// http-equiv=Content-Type gives Mime metadata. name=language with content=en gives Custom
        /// metadata and also sets Language to en.
        /// </summary>
        private void ProcessMetadata(Page page, IDeserializationContext context)
        {
            String httpEquiv = context.GetAttribute(HttpEquivKey);
            String name = context.GetAttribute(NameKey);
            String content = context.GetAttribute(ContentKey);
            String schema = context.GetAttribute(SchemaKey);

            if(!String.IsNullOrEmpty(httpEquiv))
            {
                page.AddMetadata(MetadataType.Mime, httpEquiv, content, schema);
                return;
            }

            page.AddMetadata(MetadataType.Custom, name, content, schema);

            // The name is compared to "language" ignoring case, so LANGUAGE also sets it. A null
            // name just fails the comparison.
            if (String.Equals(LanguageKey, name, StringComparison.InvariantCultureIgnoreCase))
                page.Language = content;
        }

        private void ProcessTitle(Page page, IDeserializationContext context)
        {
            // Only the first literal is used; a title with no text gives an empty string, not
            // null.
            page.Title = context.GetLiterals().FirstOrDefault() ?? String.Empty;
        }

        private void ProcessLink(Page page, IDeserializationContext context)
        {
            String hyperlink = context.GetAttribute(HyperlinkKey);
            String mime = context.GetAttribute(TypeKey);
            String title = context.GetAttribute(TitleKey);
            String rel = context.GetAttribute(RelationshipKey);

            // For example, rel=next gives the Next flag, 0x100.
            var relationship = ParseFlags(ReferenceRelationshipMap, rel);

            // A reference is added for every head link, whatever its rel, and href reaches
            // Link.Parse even when missing.
            page.AddReference(relationship, mime, Link.Parse(hyperlink), title);
        }

        private void ProcessBody(Page page, IDeserializationContext context)
        {
            String background = context.GetAttribute(BackgroundKey);

            // Link.Parse runs even when background is absent, unlike the img map, which skips an
            // empty src.
            page.Background = Link.Parse(background);
        }
    }
}
