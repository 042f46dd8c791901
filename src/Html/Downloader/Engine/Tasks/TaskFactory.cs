/*
 * Turns connection proxy preferences, downloadable resources, upload items and hosting
 * descriptions into arrays of tasks for metadata, direct download, proxied download, external link
 * lookup and upload. Each array method first checks ProxyPreferences. It then inner-joins
 * resources, or upload points, to hostings on the provider id. It keeps only hostings whose
 * Operations flags contain every bit of the operation it needs. Proxies are asked for per hosting
 * through IHostingProxyProvider.GetProxy. Apart from the analytics field the methods share no
 * state, so they can be called in any order.
 */
using System;
using System.Linq;

using MDownloader.Engine.Common;

using Draridex.Commons.Analytics;
using MDownloader.Engine.Configuring;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using Html.Engine;

namespace Html.Downloader.Engine.Tasks
{
    /// <summary>
    /// Builds task arrays from the connection proxy preference and each hosting's supported
    /// operations; every task shares the one analytics service.
    /// </summary>
    internal sealed class TaskFactory
    {
        private readonly IAnalyticsService analytics;

        //------------------------------------------------------------------------------------------------------
        public TaskFactory(IAnalyticsService analytics)
        {
            // The constructor keeps whatever service it is given, null included, and every task
            // built later gets that same instance through its Analytics property.
            this.analytics = analytics;
        }

        //------------------------------------------------------------------------------------------------------
        public GetResourceMetadataTask CreateGetResourceMetadataTask(ConnectionsSection connections, IHostingInfo hosting, Uri location, IHostingProxyProvider proxies)
        {
            if (connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyViaProxy)
            {
                // Only the proxy-only preference routes metadata through a proxy; both other
                // preferences fetch directly with a null proxy.
                return new GetResourceMetadataTask(hosting, location, proxies.GetProxy(hosting)) { Analytics = analytics };
            }

            // The proxies argument is not used on this path.
            return new GetResourceMetadataTask(hosting, location, null) { Analytics = analytics };
        }

        //------------------------------------------------------------------------------------------------------
        public TaskBase[] CreateDownloadTasks(
            ConnectionsSection connections,
            ItemResource[] resources,
            IHostingInfo[] providers)
        {
            // The flag test needs every bit of DownloadContent to be set: a hosting whose
            // Operations is DownloadContent | GetExternalLinks passes, and one with only
            // GetExternalLinks is skipped.
            if (connections.ProxyPreferences == ConnectionsSection.Preferences.DirectlyAndViaProxy
                ||
                connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyDirectly)
            {
                // The inner join drops any resource whose Provider id matches no entry in
                // providers, and duplicate provider ids give one task per match.
                return
                   (from e in resources.Join(providers, resource => resource.Provider, provider => provider.Id, (resource, provider) => new
                   {
                       resource,
                       provider
                   })
                   where ((e.provider.Operations & Operations.DownloadContent) == Operations.DownloadContent)
                   select new DownloadContentTask(e.resource.Owner, e.resource, e.provider) { Analytics = analytics }).ToArray();
            }

            // With proxy-only preference no direct tasks are built; callers get an empty array,
            // never null.
            return new TaskBase[0];
        }

        //------------------------------------------------------------------------------------------------------
        public TaskBase[] CreateDownloadViaProxyTasks(
            ConnectionsSection connections, 
            ItemResource[] resources, 
            IHostingInfo[] providers,
            IHostingProxyProvider proxies)
        {
            if (connections.ProxyPreferences == ConnectionsSection.Preferences.DirectlyAndViaProxy
                ||
                connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyViaProxy)
            {
                // For each matching resource and hosting, GetProxy is called eight times. Distinct
                // then removes repeats, Take(4) keeps the first four, and nulls are dropped only
                // after that, so a null uses up one of the four places. Example: answers A, B, A,
                // null, C, D, E, F become A, B, null, C, and then three tasks for A, B and C.
                // Distinct uses the proxy type's default equality, and the eight calls are
                // repeated for every pair as the query runs.
                return
                   (from e in resources.Join(providers, resource => resource.Provider, provider => provider.Id, (resource, provider) => new
                   {
                       resource,
                       provider
                   })
                    where ((e.provider.Operations & Operations.DownloadViaProxyContent) == Operations.DownloadViaProxyContent)
                    from proxy in (from attempt in Enumerable.Range(1, 8) select proxies.GetProxy(e.provider)).Distinct().Take(4)
                    where proxy != null
                    select new DownloadViaProxyContentTask(e.resource.Owner, e.resource, e.provider, proxy) { Analytics = analytics }).ToArray();
            }

            // Under OnlyDirectly no proxied tasks are built, and the caller gets an empty array
            // rather than null.
            return new TaskBase[0];
        }

        //------------------------------------------------------------------------------------------------------
        public TaskBase[] CreateAggregateTasks(
            ConnectionsSection connections, 
            ItemResource[] resources, 
            IHostingInfo[] providers,
            IHostingProxyProvider proxies)
        {
            // DirectlyAndViaProxy counts as direct here, so link lookup under that preference
            // never uses a proxy.
            if (connections.ProxyPreferences == ConnectionsSection.Preferences.DirectlyAndViaProxy 
                || 
                connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyDirectly)
            {
                // As in the download methods, resources with no matching hosting id are dropped,
                // and a hosting must have every GetExternalLinks bit. The proxy argument is null
                // for each task.
                return
                    (from e in resources.Join(providers, resource => resource.Provider, provider => provider.Id, (resource, provider) => new
                    {
                        resource,
                        provider
                    })
                     where ((e.provider.Operations & Operations.GetExternalLinks) == Operations.GetExternalLinks)
                     select new GetExternalLinksTask(e.resource.Owner, e.resource, e.provider, null) { Analytics = analytics }).ToArray();
            }

            // This branch is reached only under the proxy-only preference, so every link task gets
            // a proxy, which may be null if the provider has none for that hosting.
            return
                (from e in resources.Join(providers, resource => resource.Provider, provider => provider.Id, (resource, provider) => new
                {
                    resource, 
                    provider
                })
                where ((e.provider.Operations & Operations.GetExternalLinks) == Operations.GetExternalLinks)
                select new GetExternalLinksTask(e.resource.Owner, e.resource, e.provider, proxies.GetProxy(e.provider)) { Analytics = analytics }).ToArray();
        }

        //------------------------------------------------------------------------------------------------------
        public TaskBase[] CreateUploadTasks(
            ConnectionsSection connections, 
            UploadItem item, 
            IHostingInfo[] providers)
        {
            // Upload tasks exist only for the two direct preferences; no proxied upload task is
            // ever made.
            if (connections.ProxyPreferences == ConnectionsSection.Preferences.DirectlyAndViaProxy
                ||
                connections.ProxyPreferences == ConnectionsSection.Preferences.OnlyDirectly)
            {
                // Files are fetched once before the query, while points and links are fetched
                // during enumeration; ToArray runs it all before returning.
                var files = item.GetFiles();

                // Every file is paired with every point, and GetPoints is called once per file.
                // Each pair is joined to the links on both file id and point id, using
                // anonymous-type equality, which matches only when both members are equal. Only
                // links whose Download is null are kept, and each point's Provider is then joined
                // to a hosting. Example: 2 files and 3 points give 6 pairs. A pair with no link is
                // dropped, a pair with two matching links gives two tasks, and a point whose
                // provider is not in the list gives none.
                return
                    (from e in
                     (from e in
                     ((from file in files from point in item.GetPoints() select new
                        {
                            file, 
                            point
                        })
                     .Join
                        (item.GetLinks(),
                            e => new
                            {
                                file = e.file.Id,
                                point = e.point.Id
                            },
                            link => new
                            {
                                file = link.File,
                                point = link.Point
                            },
                            (e, link) => new
                            {
                                e, 
                                link
                            }))
                     where e.link.Download == null
                     join provider in providers on e.e.point.Provider equals provider.Id
                     select new
                     {
                         // The anonymous types nest three deep, so the select below reaches the
                         // file and point through e.e.e.
                         e,
                         provider
                     })
                     where ((e.provider.Operations & Operations.UploadContent) == Operations.UploadContent)
                     select new UploadContentTask(item, e.e.e.file, e.e.e.point, e.provider) { Analytics = analytics })
                    .ToArray();
            }

            // Under OnlyViaProxy the caller gets an empty array.
            return new TaskBase[0];
        }
    }
}
