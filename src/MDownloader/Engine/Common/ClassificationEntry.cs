/*
 * Holds one immutable key/value string pair, used as an element of a named classification's entry
 * array.
 */
namespace MDownloader.Engine.Common {
	public sealed class ClassificationEntry {
		private readonly string key;
		private readonly string value;

		public ClassificationEntry(string key, string value) {
			this.key = key;
			this.value = value;
		}

		public string Key { get { return this.key; } }
		public string Value { get { return this.value; } }
	}
}
