/*
 * A resource whose content is read through an opened Stream.
 */
using System;
using System.IO;

namespace Html.Engine.Browsing
{
    public interface IResource : IResourceInfo, IDisposable
    {
        Stream OpenStream();
    }
}
