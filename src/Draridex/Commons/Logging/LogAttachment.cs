/*
 * Holds a named byte array with an optional type string, which is empty when the two-argument
 * constructor is used. GetData returns the stored array itself, so changes made by a caller show
 * through.
 */
using System;

namespace Draridex.Commons.Logging {
    public sealed class LogAttachment {
        private readonly String name;
        private readonly Byte[] data;
        private readonly String type;
        public LogAttachment(String name, Byte[] data) {
            this.name = name;
            this.data = data;
            this.type = String.Empty;
        }
        public LogAttachment(String name, Byte[] data, String type) {
            this.name = name;
            this.data = data;
            this.type = type;
        }
        public String Name { get { return name; } }
        public String Type { get { return type; } }
        public Byte[] GetData() { return data; }
    }
}
