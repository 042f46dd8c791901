using System.Collections.Generic;

namespace Html.Downloader.Engine
{
	/// <summary>
	/// Where an item or a source came from: a code ("Manual", "AGGREGATE" or a module's), a
	/// description and the keywords the classificators read.
	/// </summary>
	internal sealed class ItemOrigin
	{
		private readonly string code;
		private readonly string description;
		private readonly List<string> keywords = new List<string>();

		public ItemOrigin(string code, string description)
		{
			this.code = code;
			this.description = description;
		}

		public string Code
		{
			get { return code; }
		}

		public string Description
		{
			get { return description; }
		}

		public string Name
		{
			get { return code; }
		}

		public void AddKeyword(string keyword)
		{
			lock (keywords)
				keywords.Add(keyword);
		}

		public string[] GetKeywords()
		{
			lock (keywords)
				return keywords.ToArray();
		}
	}
}
