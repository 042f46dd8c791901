using System;
using System.Linq;

namespace Draridex.Commons.Logging {
    /// <summary>
    /// A source of log entries. A tagged child keeps the code of its root, so the two compare
    /// equal, and carries the tags of its parents and its own.
    /// </summary>
    public sealed class LogSource {
        private readonly String code;
        private readonly String name;
        private readonly LogSource parent;
        private readonly LogTag[] tags;
        public LogSource(String code, String name) : this(code, name, null, new LogTag[0]) {
        }
        private LogSource(String code, String name, LogSource parent, LogTag[] tags) {
            this.code = code;
            this.name = name;
            this.parent = parent;
            this.tags = tags;
        }
        public String Code { get { return code; } }
        public String Name { get { return name; } }
        public LogTag[] Tags { get { return tags; } }
        public LogSource Tag(params LogTag[] tags) {
            return new LogSource(code, name, this, this.tags.Concat(tags).ToArray());
        }
        public Boolean IsChildOf(LogSource source) {
            for(LogSource current = this; current != null; current = current.parent) {
                if(current.Equals(source)) {
                    return true;
                }
            }
            return false;
        }
        public override Int32 GetHashCode() {
            return code.GetHashCode();
        }
        public override Boolean Equals(Object obj) {
            LogSource source = obj as LogSource;
            return source != null && source.code == code;
        }
    }
}
