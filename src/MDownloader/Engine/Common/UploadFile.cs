/*
 * Describes one local file to upload: its id, display name, file system path and size. Upload
 * links reference these instances to show which file each link belongs to.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class UploadFile {
		private readonly Guid id;
		private readonly string name;
		private readonly string path;
		private readonly DataSize size;

		public UploadFile(Guid id, string name, string path, DataSize size) {
			this.id = id;
			this.name = name;
			this.path = path;
			this.size = size;
		}

		public Guid Id { get { return id; } }
		public string Name { get { return name; } }
		public string Path { get { return path; } }
		public DataSize Size { get { return size; } }
	}
}
