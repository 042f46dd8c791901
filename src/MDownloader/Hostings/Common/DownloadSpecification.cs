namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// How to read: through which proxy (null: the default one) and from where (null: from 0).
	/// </summary>
	public sealed class DownloadSpecification
	{
		private readonly Proxy proxy;
		private readonly IResumptionInfoFactory resumption;

		public DownloadSpecification(Proxy proxy, IResumptionInfoFactory resumption)
		{
			this.proxy = proxy;
			this.resumption = resumption;
		}

		public Proxy Proxy
		{
			get { return proxy; }
		}

		public IResumptionInfoFactory Resumption
		{
			get { return resumption; }
		}
	}
}
