using MvvmCross.ViewModels;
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
