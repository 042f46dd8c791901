/*
 * Root element of a document tree, which also carries document-level data: metadata entries,
 * references, stylesheets, title and language. A reference with the Stylesheet relationship is
 * also wrapped as a ReferenceStylesheet and added to the stylesheet list. External stylesheet
 * content is obtained by raising ExternalStylesheetRequest through the
 * IExternalStylesheetRetriever interface. When a style lookup reaches the page, it merges the
 * rules every stylesheet returns for the target and reads the requested property from the result.
 * Most finders walk all descendants, the page included, and filter by ElementType.
 */
using System;
using System.ComponentModel;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Forms;
using Html.Engine.Domain.Frames;
using Html.Engine.Domain.Meta;
using Html.Engine.Domain.Scripting;
using Html.Engine.Domain.Styling;
using System.Collections.Generic;
using Draridex.Commons.Aspects;
using System.Linq;

namespace Html.Engine.Domain
{
    /// <summary>
    /// Represents the whole document or page.
    /// </summary>
    public sealed class Page : Element, IExternalStylesheetRetriever
    {
        public Link Background { get; set; }
        public string Language { get; internal set; }
        
        public event EventHandler<ExternalStylesheetRequestEventArgs> ExternalStylesheetRequest;

        private string title;
        
        private readonly List<Stylesheet> stylesheets = new List<Stylesheet>();
        private readonly List<Metadata> metadata = new List<Metadata>();
        private readonly List<Reference> references = new List<Reference>();

        internal void AddMetadata(MetadataType type, string name, string content, string scheme)
        {
            metadata.Add(new Metadata()
            {
                Type = type,
                Name = name,
                Content = content,
                Scheme = scheme
            });
        }

        /// <summary>
        /// Fires TitleChanging prior to changing, and TitleChanged afterwards
        /// if the event is not canceled.
        /// </summary>
        [RaisesChanging(Types = new[] { typeof(CancelEventArgs) }, EventNames = new[] { "TitleChanging" })]
        [RaisesChanged(Types = new[] { typeof(EventArgs) }, EventNames = new[] { "TitleChanged" })]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        internal void AddReference(ReferenceRelationship relationship, string mimetype, Link link, string title)
        {
            var reference = new Reference()
            {
                Relationship = relationship,
                Mimetype = mimetype,
                Link = link,
                Title = title
            };
            this.references.Add(reference);

            if(relationship == ReferenceRelationship.Stylesheet)
            {
                // Wrapping the reference together with this page lets its rules take part in
                // OnStyleRequest; references with other relationships are only recorded.
                AddStylesheet(new ReferenceStylesheet(this, reference));
            }
        }

        internal void AddStylesheet(Stylesheet stylesheet)
        {
            stylesheets.Add(stylesheet);
        }

        public event CancelEventHandler TitleChanging;
        public event EventHandler TitleChanged;

        Stylesheet OnExternalStylesheetRequest(Link location)
        {
            // With no subscriber the request gives null; otherwise the result is read back from
            // the event args after the handlers have run.
            if(ExternalStylesheetRequest == null)
                return null;

            var e = new ExternalStylesheetRequestEventArgs(location);
            ExternalStylesheetRequest(this, e);

            return e.GetResult();
        }

        public override ElementType Type
        {
            get
            {
                return ElementType.Page;
            }
        }

        public Element GetElementById(string id)
        {
            // Searches the whole tree in pre-order, the page included, so the first element with a
            // matching Id is returned when Ids repeat, and null when none match.
            var results = this.GetDescendantsInternal()
                .Where(element => element.Id == id);
            return results.FirstOrDefault();
        }

        public Metadata[] GetMetadata()
        {
            return metadata.ToArray();
        }

        public Reference[] GetReferences()
        {
            return references.ToArray();
        }

        public LinkElement[] GetLinks()
        {
            var results = this.GetDescendantsInternal()
                .Where(element => element.Type == ElementType.Link);
            // Cast expects every element of type Link to be a LinkElement; any other class would
            // throw InvalidCastException.
            return results.Cast<LinkElement>().ToArray();
        }

        public Form GetFormById(string formId)
        {
            // Type is checked before Id, and the first match in pre-order is returned, or null.
            var results = this.GetDescendantsInternal()
                .Where(element => element.Type == ElementType.Form)
                .Where(element => element.Id == formId);
            return results.Cast<Form>().FirstOrDefault();
        }

        public Form[] GetForms()
        {
            var results = this.GetDescendantsInternal()
                .Where(element => element.Type == ElementType.Form);
            return results.Cast<Form>().ToArray();
        }

        public ScriptElement[] GetScripts()
        {
            var results = this.GetDescendantsInternal()
                .Where(element => element.Type == ElementType.Script);
            return results.Cast<ScriptElement>().ToArray();
        }

        public FrameSet GetFrameSet()
        {
            // Unlike the other finders, only direct children are checked, so a frameset nested
            // deeper is not found.
            var results = this.GetChildren()
                .Where(element => element.Type == ElementType.FrameSet);
            return (FrameSet)results.FirstOrDefault();
        }

        protected override Style OnStyleRequest(IStylable target, StylePointcut pointcut)
        {
            // Each stylesheet is asked for its rule for the target, stylesheets with no rule are
            // dropped, and the remaining rules are merged in the order the stylesheets were added.
            var rule = stylesheets.Select(stylesheet => new {stylesheet, rule = stylesheet.GetRule(target)})
                                  .Where(e => e.rule != null)
                                  .Select(e => e.rule);

            var result = Stylesheet.Merge(rule.ToArray());
            // When merging gives nothing or the merged rule lacks the property, the base hook
            // returns null, and because the page has no owner, GetStyle then returns null.
            if(result == null)
                return base.OnStyleRequest(target, pointcut);

            var style = result.GetStyle(pointcut);
            if(style != null)
                return style;

            return base.OnStyleRequest(target, pointcut);
        }

        /// <summary>
        /// Explicit implementation, so callers reach it only through the
        /// IExternalStylesheetRetriever interface.
        /// </summary>
        Stylesheet IExternalStylesheetRetriever.RequestExternalStylesheet(Link location)
        {
            return OnExternalStylesheetRequest(location);
        }
    }
}
