using System.Collections.Generic;
using MvvmCross.ViewModels;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Target for navigation: an untyped id and the link type, plus an optional title.
    /// </summary>
    public class NavLink : MvxNotifyPropertyChanged
    {
        public NavLink(object id, LinkType linkType)
        {
            Id = id;
            LinkType = linkType;
        }

        public NavLink(object id, LinkType linkType, string title) : this(id, linkType)
        {
            Title = title;
        }

        protected NavLink()
        {
        }

        public object Id { set; get; }
        public LinkType LinkType { set; get; }
        public string Title { set; get; }

        /// <summary>
        /// The artist of the linked score, where the link names one.
        /// </summary>
        public string ArtistName { set; get; }

        public int Version { set; get; }

        /// <summary>
        /// The store items the link names; null when it names none.
        /// </summary>
        public IList<StoreItemLinkModel> StoreItems { set; get; }

        public bool IsMp3Type { set; get; }

        /// <summary>
        /// The link's target id as text.
        /// </summary>
        public string Link => Id?.ToString();

        /// <summary>
        /// The link names a score itself (a part or an upload), not an edition or a list.
        /// </summary>
        public bool IsScore => LinkType == LinkType.Instrument || LinkType == LinkType.InstrumentVersion
                               || LinkType == LinkType.SharedMusic || LinkType == LinkType.Annotation
                               || LinkType == LinkType.Uploads || LinkType == LinkType.LocalUploads
                               || LinkType == LinkType.UploadInPlaylist || LinkType == LinkType.Preview;

        public bool IsInstrument => LinkType == LinkType.Instrument || LinkType == LinkType.InstrumentVersion;

        public bool IsPreview => LinkType == LinkType.Preview;

        /// <summary>
        /// Stores the value and raises PropertyChanged for the named property when it differs.
        /// </summary>
        protected void ChangePropertyValue<T>(string propertyName, ref T field, T value)
        {
            SetProperty(ref field, value, propertyName);
        }
    }

    /// <summary>
    /// Link to an annotation that also carries an edition reference.
    /// </summary>
    public class AnnotationNavLink : NavLink
    {
        public AnnotationNavLink(object id, LinkType linkType) : base(id, linkType) { }

        public string EditionRef { set; get; }
    }
}
