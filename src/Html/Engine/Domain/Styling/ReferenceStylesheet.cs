using Html.Engine.Domain.Meta;

namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// A stylesheet linked from the page; it is requested from the retriever on first use.
    /// </summary>
    public sealed class ReferenceStylesheet : Stylesheet
    {
        private readonly IExternalStylesheetRetriever retriever;
        private readonly Reference reference;
        private Stylesheet stylesheet;
        /// <summary>
        /// A separate flag, because a null result must count as loaded too. Otherwise a stylesheet
        /// that fails to come back would be requested again for every rule.
        /// </summary>
        private bool loaded;

        public ReferenceStylesheet(IExternalStylesheetRetriever retriever, Reference reference)
        {
            this.retriever = retriever;
            this.reference = reference;
        }

        public override StyleRule GetRule(IStylable target)
        {
            if(loaded == false)
            {
                stylesheet = retriever.RequestExternalStylesheet(reference.Link);
                loaded = true;
            }

            // With no stylesheet, no rule applies.
            return stylesheet == null ? null : stylesheet.GetRule(target);
        }
    }
}
