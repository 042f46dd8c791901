/*
 * Supplies the feedback dialog's categories by overriding FeedbackStarterBase.BuildDescription.
 * The Bug category lists the names of the available hosting providers. The Enhancement category
 * has no choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Forms.Feedback;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Forms
{
    public sealed class FeedbackStarter: FeedbackStarterBase
    {
        private IHostingsService hostings;
        
        public FeedbackStarter(IFeedbackService service, IHostingsService hostings): base(service)
        {
            this.hostings = hostings;
        }
        protected override FeedbackDescription BuildDescription()
        {
            FeedbackDescription description = new FeedbackDescription();
            // Providers are sorted by Name with the default string comparer and then projected to
            // names. The query runs when ToArray is called below.
            IEnumerable<String> clients = hostings.GetAvailableProviders().OrderBy(provider => provider.Name).Select(provider => provider.Name);

            description.AddCategory("Bug", clients.ToArray());
            description.AddCategory("Enhancement", new String[0]);
            
            return description;
        }
    }
}
