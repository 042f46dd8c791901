/*
 * Link paired with a ProviderInfo and exposed through ILinkInfo, with the address serving as both
 * name and location and the size reported as unknown. Each instance gets a fresh Guid and starts
 * with status Unknown. Status is its only mutable state.
 */
using System;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    public sealed class ClassifiedLink : ILinkInfo
    {
        private readonly Uri location;
        private readonly ProviderInfo provider;
        private readonly Guid id;

        private LinkStatus status;

        public ClassifiedLink(Uri location, ProviderInfo provider)
        {
            this.location = location;
            this.provider = provider;

            // The id is unique per instance, so two links that are equal by location still carry
            // different ids.
            id = Guid.NewGuid();
            status = LinkStatus.Unknown;
        }

        public Guid Id
        {
            get
            {
                return id;
            }
        }

        public Uri Location
        {
            get
            {
                return location;
            }
        }

        public ProviderInfo Provider
        {
            get
            {
                return provider;
            }
        }

        #region ILinkInfo Members

        string ILinkInfo.Name
        {
            get
            {
                return location.ToString();
            }
        }

        DataSize ILinkInfo.Size
        {
            get
            {
                return DataSize.Unknown;
            }
        }

        string ILinkInfo.Location
        {
            get
            {
                return location.ToString();
            }
        }

        string ILinkInfo.Provider
        {
            get
            {
                return provider.Name;
            }
        }

        public LinkStatus Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        #endregion

        /// <summary>
        /// Equality and hashing both use only the location, so a hash set of links drops a second
        /// link with the same address even if its provider differs.
        /// </summary>
        public override int GetHashCode()
        {
            return location.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var l = obj as ClassifiedLink;
            if (l == null)
            {
                return false;
            }

            // Uri's == compares by value, so distinct Uri objects for the same address are equal.
            return l.Location == Location;
        }
    }
}
