namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// Name and size of what a link points at.
	/// </summary>
	public sealed class ResourceMetadata
	{
		private readonly string name;
		private readonly long size;
		private readonly bool approximate;

		public ResourceMetadata(string name, long size, bool approximate)
		{
			this.name = name;
			this.size = size;
			this.approximate = approximate;
		}

		public string Name
		{
			get { return name; }
		}

		public long Size
		{
			get { return size; }
		}

		public bool IsSizeApproximate()
		{
			return approximate;
		}
	}
}
