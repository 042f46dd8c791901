using System;
using System.Xml.Serialization;

namespace Draridex.Commons.MantisReference {
    /// <summary>
    /// An enumeration entry of the tracker's service: an id and a name.
    /// </summary>
    [Serializable]
    [SoapType(Namespace = "http://futureware.biz/mantisconnect")]
    public class ObjectRef {
        public string id { get; set; }
        public string name { get; set; }
    }
}
