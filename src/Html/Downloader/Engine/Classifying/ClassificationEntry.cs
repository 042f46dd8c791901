/*
 * An immutable name/value pair; a classificator emits one for each field it extracts, such as
 * Season or Group.
 */
namespace Html.Downloader.Engine.Classifying
{
	public sealed class ClassificationEntry
	{
		private readonly string name;
		private readonly string value;


		public ClassificationEntry(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		
		public string Name
		{
			get { return name; }
		}

		public string Value
		{
			get { return value; }
		}
	}
}
