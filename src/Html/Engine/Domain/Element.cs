/*
 * Base class for the element tree. Each element keeps its own ordered list of children and a
 * single owner, and offers walks over its descendants, its siblings and the path upward. Children
 * are attached only through AddChild, which lets subclasses refuse the link from both the parent
 * side and the child side before the owner is set and the child appended. A style lookup checks
 * the element's own styles first, then the OnStyleRequest hook, then the owner's GetStyle, so
 * values are inherited up the chain.
 */
using System;
using System.Collections.Generic;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Styling;
using Draridex.Commons.Aspects;
using System.Linq;

namespace Html.Engine.Domain
{
    /// <summary>
    /// Represents an element with any type.
    /// </summary>
    public abstract class Element : IStylable, IParent<Element>, IChildren<Element, Page>
    {
        public static readonly StylePointcut BackgroundColor = new StylePointcut("background-color");
        public static readonly StylePointcut BackgroundImage = new StylePointcut("background-image");
        public static readonly StylePointcut BackgroundRepeat = new StylePointcut("background-repeat");
        public static readonly StylePointcut BackgroundPosition = new StylePointcut("background-position");
        public static readonly StylePointcut BackgroundAttachment = new StylePointcut("background-attachment");
        public static readonly StylePointcut Color = new StylePointcut("color");
        public static readonly StylePointcut Display = new StylePointcut("display");

        public abstract ElementType Type { get; }

        public string Id { get; internal set; }
        public string ClassName { get; internal set; }

        private readonly List<Style> styles = new List<Style>();

        private Element owner;
        private readonly List<Element> children = new List<Element>();

        public void SetStyle(Style style)
        {
            // At most one style per Code is kept: a style with the same Code is removed before the
            // new one is appended, so setting "color" twice leaves only the second.
            var oldStyle = styles.FirstOrDefault(x => x.Code == style.Code);
            if(oldStyle != null)
                styles.Remove(oldStyle);

            styles.Add(style);
        }

        public Element[] GetDescendants()
        {
            return this.GetDescendantsInternal().ToArray();
        }

        public T[] GetDescendants<T>()
            where T : Element
        {
            return this.GetDescendantsInternal<T>().ToArray();
        }

        protected IEnumerable<Element> GetDescendantsInternal()
        {
            // Pre-order walk: the element itself comes first, then each child's subtree in
            // insertion order, so GetDescendants always includes this element.
            yield return this;

            foreach(var child in children)
                foreach(var descendant in child.GetDescendantsInternal())
                    yield return descendant;
        }

        protected IEnumerable<T> GetDescendantsInternal<T>()
            where T : Element
        {
            // Filters by runtime type but still recurses into every child, so matches nested under
            // non-matching elements are found too.
            if(this is T)
                yield return (T)this;

            foreach(var child in children)
                foreach(var descendant in child.GetDescendantsInternal<T>())
                    yield return descendant;
        }

        public string GetId()
        {
            return Id;
        }

        public string GetClassName()
        {
            return ClassName;
        }

        public Style GetStyle(StylePointcut pointcut)
        {
            // Each own style whose Code matches passes through the three-argument hook, which
            // subclasses may use to change it; the default returns the style unchanged.
            var results = from style in styles
                          where style.Code == pointcut.Code
                          select OnStyleRequest(this, pointcut, style);

            // The two-argument hook is asked when no own style matches or the first hook result is
            // null.
            var result = results.FirstOrDefault()
                      ?? OnStyleRequest(this, pointcut);

            if(result != null)
                return result;

            // Otherwise the lookup moves to the owner, so an unset style is inherited; null comes
            // back only when no element up to the top supplies one.
            if(Owner != null)
                return Owner.GetStyle(pointcut);

            return null;
        }

        protected virtual bool OnCanAddChild(Element child)
        {
            // By default a child that already has an owner is refused, so an element sits under
            // one parent at most unless a subclass overrides this.
            return !child.HasOwner();
        }

        protected virtual void OnAddChild(Element child)
        {
        }

        public Element Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Returns false when OnCanBeOwnedBy rejects the new owner, leaving the current owner
        /// unchanged.
        /// </summary>
        private bool SetOwner(Element owner)
        {
            if(OnCanBeOwnedBy(owner) == false)
                return false;

            this.owner = owner;
            return true;
        }

        protected virtual bool OnCanBeOwnedBy(Element owner)
        {
            return true;
        }

        /// <summary>
        /// The parent's check runs first, then the child's own check through SetOwner; the child is
        /// appended and OnAddChild called only when both pass, so a refused child is neither listed
        /// nor owned.
        /// </summary>
        internal bool AddChild(Element child)
        {
            if(OnCanAddChild(child))
            {
                var success = child.SetOwner(this);
                if(success == false)
                    return false;

                children.Add(child);
                OnAddChild(child);

                return true;
            }

            return false;
        }

        internal void RemoveChild(Element child)
        {
            // Detaches in both directions: the child leaves this list, and its owner is cleared
            // through SetOwner(null), which still passes through OnCanBeOwnedBy.
            children.Remove(child);
            child.SetOwner(null);
        }

        protected virtual Style OnStyleRequest(IStylable target, StylePointcut pointcut, Style style)
        {
            return style;
        }

        protected virtual Style OnStyleRequest(IStylable target, StylePointcut pointcut)
        {
            return null;
        }

        public bool HasChildren()
        {
            return children.Count > 0;
        }

        public Element[] GetChildren()
        {
            return children.ToArray();
        }

        public T[] GetChildren<T>()
            where T : Element
        {
            return children.OfType<T>()
                           .ToArray();
        }

        public bool CanBeAttached()
        {
            return Owner == null;
        }

        public bool HasOwner()
        {
            return Owner != null;
        }

        public Element GetOwner()
        {
            return Owner;
        }

        public Element[] GetRootPath()
        {
            return GetRootPathInternal().ToArray();
        }

        protected IEnumerable<Element> GetRootPathInternal()
        {
            // Yields this element and each owner above it but stops before the topmost one,
            // because an element with no owner yields nothing; for a child A of a page, the path
            // is [A].
            if(HasOwner())
            {
                yield return this;

                foreach(var ascendant in this.Owner.GetRootPathInternal())
                {
                    yield return ascendant;
                }
            }
        }

        public Page GetRoot()
        {
            // Climbs owners to the top; the result is null when the topmost element is not a Page,
            // such as a detached subtree.
            if(HasOwner() == false)
                return this as Page;

            return GetOwner()
                .GetRoot();
        }

        public Element[] GetPreviousSiblings()
        {
            if(HasOwner())
            {
                var children = Owner.GetChildren();
                // Siblings are matched by reference in the owner's child list; this returns those
                // before this element, in order.
                return children.TakeWhile(x => !ReferenceEquals(x, this))
                    .ToArray();
            }

            return new Element[0];
        }

        public Element[] GetNextSiblings()
        {
            if(HasOwner())
            {
                var children = Owner.GetChildren();
                // SkipWhile stops at this element and Skip(1) drops it, leaving the siblings after
                // it; for children [a, b, c], b gets [c].
                return children.SkipWhile(x => !ReferenceEquals(x, this))
                           .Skip(1)
                           .ToArray();
            }

            return new Element[0];
        }
    }
}
