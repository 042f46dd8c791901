using System;
using System.Drawing;

namespace Draridex.Commons.Resources {
    /// <summary>
    /// Icons and images found by name.
    /// </summary>
    public interface IResourceService {
        Icon GetIcon(ResourcePointcut pointcut);
        Image GetImage(ResourcePointcut pointcut);
        Image GetImage(ResourcePointcut pointcut, Int32 width, Int32 height);
    }
}
