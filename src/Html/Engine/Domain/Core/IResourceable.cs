/*
 * Anything that can be requested: a location, a method, an encoding, and ResourceParameter arrays
 * of parameters and headers.
 */
using System;

namespace Html.Engine.Domain.Core
{
    public interface IResourceable
    {
        String Location { get; }
        String Method { get; }
        String Encoding { get; }

        ResourceParameter[] Parameters { get; }
        ResourceParameter[] Headers { get; }
    }
}
