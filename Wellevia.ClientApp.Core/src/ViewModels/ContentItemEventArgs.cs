/*
 * Event data that carries a content item's resource reference and link type, both fixed in the
 * constructor and read-only afterwards.
 */
using Wellevia.Shared;
using System;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class ContentItemEventArgs : EventArgs
    {
        public ContentItemEventArgs(string resourceRef, LinkType linkType)
        {
            ResourceRef = resourceRef;
            LinkType = linkType;
        }

        public string ResourceRef { get; }
        public LinkType LinkType { get; }
    }
}
