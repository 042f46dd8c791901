/*
 * Defines a browser that loads a location into a Page or a typed Element, submits ISubmittable
 * resources, and fetches raw resource data or metadata by string location or by IResourceable.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;

namespace Html.Engine.Browsing
{
    public interface IBrowser
    {
        BrowserConfiguration Configuration { get; }
        Page NavigateTo(String location);
        /// <summary>
        /// Same as NavigateTo, but returns the result as T, which must derive from Element.
        /// </summary>
        T NavigateToAs<T>(String location) where T : Element;

        IBrowsingInterface GetInterface();

        IResource GetResourceData(String resource, ResourceRange range);
        IResource GetResourceData(IResourceable resource, ResourceRange range);
        IResourceInfo GetResourceInfo(String resource);
        IResourceInfo GetResourceInfo(IResourceable resource);

        Page Submit(ISubmittable resource);
        T SubmitAs<T>(ISubmittable resource) where T : Element;
    }
}
