/*
 * Issues HEAD, GET and POST requests. Each takes a CookieContainer, a BrowserConfiguration and a
 * resource string. GET and POST also take a ResourceRange. POST adds an encoding, a body Stream
 * and extra headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;

namespace Html.Engine.Browsing
{
    public interface IResourceLoader
    {
        IResourceInfo Head(CookieContainer cookies, BrowserConfiguration configuration, String resource);
        IResource Get(CookieContainer cookies, BrowserConfiguration configuration, ResourceRange range, String resource);
        IResource Post(CookieContainer cookies, BrowserConfiguration configuration, ResourceRange range, String resource, String encoding, Stream data, IDictionary<String, String> headers);
    }
}
