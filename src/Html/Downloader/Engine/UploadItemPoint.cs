/*
 * Bundles three Guid values passed to the constructor and exposes them through get-only
 * properties, so a value is fixed once the object is built.
 */
using System;

namespace Html.Downloader.Engine
{
    internal sealed class UploadItemPoint
    {
        /// <summary>
        /// Readonly, so only the constructor assigns these; the getters below just return them.
        /// </summary>
        private readonly Guid id;
        private readonly Guid provider;
        private readonly Guid account;

        //------------------------------------------------------------------------------------------------------
        public UploadItemPoint(Guid id, Guid provider, Guid account)
        {
            // The arguments are stored as given, with no checks, so duplicate Guids across the
            // three slots are kept as they are.
            this.id = id;
            this.provider = provider;
            this.account = account;
        }

        //------------------------------------------------------------------------------------------------------
        public Guid Id
        {
            get { return id; }
        }

        //------------------------------------------------------------------------------------------------------
        public Guid Provider
        {
            get { return provider; }
        }

        //------------------------------------------------------------------------------------------------------
        public Guid Account
        {
            get { return account; }
        }
    }
}
