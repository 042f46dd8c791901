namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// An HTTP proxy a request goes through instead of the default one.
	/// </summary>
	public sealed class Proxy
	{
		private readonly string address;
		private readonly int port;

		public Proxy(string address, int port)
		{
			this.address = address;
			this.port = port;
		}

		public string Address
		{
			get { return address; }
		}

		public int Port
		{
			get { return port; }
		}
	}
}
