using System;

namespace Draridex.Commons.Logging {
    /// <summary>
    /// An attachment as stored: its name, type label and the file holding its data. Location is
    /// cleared once the file is deleted.
    /// </summary>
    public sealed class LogAttachmentInfo {
        private readonly String name;
        private readonly String type;
        public LogAttachmentInfo(String name, String type, String location) {
            this.name = name;
            this.type = type;
            Location = location;
        }
        public String Name { get { return name; } }
        public String Type { get { return type; } }
        public String Location { get; set; }
    }
}
