/*
 * Describes an origin by code, description and keywords. Because keywords is a params array, a
 * call without keywords stores an empty array rather than null.
 */
namespace MDownloader.Engine.Common {
	public sealed class OriginInfo {
		private readonly string code;
		private readonly string description;
		private readonly string[] keywords;

		public OriginInfo(string code, string description, params string[] keywords) {
			this.code = code;
			this.description = description;
			this.keywords = keywords;
		}

		public string Code { get { return this.code; } }
		public string Description { get { return this.description; } }
		public string[] Keywords { get { return this.keywords; } }
	}
}
