/*
 * Content download task that fetches its resource through a HostingProxy, with its name and
 * isolation family set per proxy and provider pair.
 */
using System;
using MDownloader.Extensibility;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Tasks
{
	internal sealed class DownloadViaProxyContentTask : DownloadContentTask
	{
		private readonly HostingProxy proxy;
		public DownloadViaProxyContentTask(DownloadItem item, ItemResource source, IHostingInfo provider, HostingProxy proxy)
			: base(item, source, provider)
		{
			this.proxy = proxy;
		}
		protected override String GetTaskName()
		{
			return String.Format("{0} via {1}", base.GetTaskName(), proxy.Address);
		}
		protected override Guid GetIsolationFamily()
		{
			Byte[] proxyBytes = proxy.Id.ToByteArray();
			Byte[] providerBytes = provider.Id.ToByteArray();
			// Each byte is the sum of the halved proxy and provider bytes, so it cannot overflow:
			// proxy 201 and provider 101 give 100 + 50 = 150. The same pair always gives the same
			// family, but the dropped low bits can let different pairs share one.
			Byte[] familyBytes = new Byte[proxyBytes.Length];
			for (Int32 i = 0; i < familyBytes.Length; i++)
			{
				familyBytes[i] = (Byte)(proxyBytes[i] / 2 + providerBytes[i] / 2);
			}
			return new Guid(familyBytes);
		}
		protected override TaskImportance GetImportance()
		{
			return TaskImportance.Important;
		}
		protected override ResourceData GetData(IHostingsService gateway, IResumptionInfoFactory resumption)
		{
			// Routes the request through this proxy's address and port, keeping the caller's
			// resumption factory; the data is recorded under the item, as without a proxy.
			DownloadSpecification specs = new DownloadSpecification(new Proxy(proxy.Address, proxy.Port), resumption);
			return gateway.GetResourceData(new RetrievableSource { Id = item.Id, Name = item.Name, Link = resource.Location, Provider = resource.Provider }, specs);
		}
	}
}
