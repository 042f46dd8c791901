/*
 * Picks one configured proxy at random on each call, or returns null when none is configured. The
 * proxy's id is an MD5 hash of "address:port" read as a Guid, so the same address and port always
 * give the same id, whichever call picks them. Username and password are passed on unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Html.Downloader.Engine.Configuring;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;
using MDownloader.Engine;
using MDownloader.Engine.Configuring;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Engine.Impl
{
  public sealed class HostingProxyProvider : IHostingProxyProvider
  {
    private readonly IConfigurationService<Html.Downloader.Engine.Configuring.Configuration> service;

    public HostingProxyProvider(IConfigurationService<Html.Downloader.Engine.Configuring.Configuration> service)
    {
      this.service = service;
    }

    public HostingProxy GetProxy(IHostingInfo info)
    {
      var configuration = service.GetConfiguration();
      var proxies = configuration.Connections.GetProxies();
      var proxy = proxies.RandomOrDefault();
      if (proxy == null)
      {
        return null;
      }
      var md5 = MD5.Create();
      var hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(proxy.Address + ":" + proxy.Port));
      var id = new Guid(hashBytes);
      return new HostingProxy(id, proxy.Address, proxy.Port, proxy.Username, proxy.Password);
    }
  }
}
