namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// How to upload: through which proxy (null: the default one).
	/// </summary>
	public sealed class UploadSpecification
	{
		private readonly Proxy proxy;

		public UploadSpecification(Proxy proxy)
		{
			this.proxy = proxy;
		}

		public Proxy Proxy
		{
			get { return proxy; }
		}
	}
}
