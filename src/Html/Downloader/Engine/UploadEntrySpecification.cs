/*
 * Holds a named entry's upload files and points, which callers append in batches and read back as
 * array snapshots.
 */
using System.Collections.Generic;

using MDownloader.Engine.Common;

namespace Html.Downloader.Engine {
	public sealed class UploadEntrySpecification {
		private readonly string name;
		private readonly List<UploadFile> files;
		private readonly List<UploadPoint> points;

		public UploadEntrySpecification(string name) {
			this.name = name;
			this.files = new List<UploadFile>();
			this.points = new List<UploadPoint>();
		}

		public string Name {
			get { return this.name; }
		}

		/// <summary>
		/// Each call returns a new array, so changing it leaves the stored list untouched.
		/// </summary>
		public UploadFile[] GetFiles() {
			return this.files.ToArray();
		}

		public UploadPoint[] GetPoints() {
			return this.points.ToArray();
		}

		/// <summary>
		/// Appends in order and keeps duplicates; a null sequence throws.
		/// </summary>
		public void AddFiles(IEnumerable<UploadFile> files) {
			this.files.AddRange(files);
		}

		public void AddPoints(IEnumerable<UploadPoint> points) {
			this.points.AddRange(points);
		}
	}
}
