/*
 * Specifies a new resource queue by name, target folder and origin, all fixed at construction.
 * Autostart is the only settable option and starts false.
 */
namespace MDownloader.Engine.Common {
	public sealed class ResourceQueueSpecification {
		private readonly string name;
		private readonly string folder;
		private readonly OriginInfo origin;
		private bool autostart;

		public ResourceQueueSpecification(string name, string folder, OriginInfo origin) {
			this.name = name;
			this.folder = folder;
			this.origin = origin;
		}

		public string Name { get { return this.name; } }
		public string Folder { get { return this.folder; } }
		public OriginInfo Origin { get { return this.origin; } }

		public bool Autostart { get { return this.autostart; } set { this.autostart = value; } }
	}
}
