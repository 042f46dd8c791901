/*
 * Names a group of key/value entries; the constructor keeps the given array and the property hands
 * that same array back.
 */
namespace MDownloader.Engine.Common {
	public sealed class Classification {
		private readonly string name;
		private readonly ClassificationEntry[] entries;

		public Classification(string name, ClassificationEntry[] entries) {
			this.name = name;
			this.entries = entries;
		}

		public string Name { get { return this.name; } }
		public ClassificationEntry[] Entries { get { return this.entries; } }
	}
}
