// TEMPORARY: plain placeholders so Page.cs compiles until the woven aspects of the same names
// (001_DraridexCommons/src/Aspects/, on AspectInjector) are merged. Drop this file on that merge.
using System;

namespace Draridex.Commons.Aspects {
    [AttributeUsage(AttributeTargets.All)]
    public sealed class RaisesChangingAttribute : Attribute {
        public Type[] Types { get; set; }
        public string[] EventNames { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RaisesChangedAttribute : Attribute {
        public Type[] Types { get; set; }
        public string[] EventNames { get; set; }
    }
}
