/*
 * Resource metadata: an Int64 size, checks on the kind of content, and named properties looked up
 * by string.
 */
using System;

namespace Html.Engine.Browsing
{
    public interface IResourceInfo : IDisposable
    {
        Int64 Size { get; }

        Boolean IsBinaryStream();
        Boolean IsHtmlStream();
        Boolean IsImageStream();

        String GetProperty(String name);
    }
}
