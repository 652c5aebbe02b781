using System.Collections.Generic;

using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Profiles
{
    /// <summary>
    /// User Annotation Info Model as in the REST APIs
    /// </summary>
    public class UserAnnotationInfoModel
    {
        /// <summary>
        /// Sets the edition reference
        /// </summary>
        /// <value>
        /// The edition reference
        /// </value>
        public string EditionRef { get; set; }

        /// <summary>
        /// Sets the edition title
        /// </summary>
        /// <value>
        /// The edition title
        /// </value>
        public string EditionTitle { get; set; }


        /// <summary>
        /// Sets the edition instrumentation
        /// </summary>
        /// <value>
        /// The edition instrumentation
        /// </value>
        public string EditionInstrumentation { get; set; }


        /// <summary>
        /// Sets the artist reference
        /// </summary>
        /// <value>
        /// The artist reference
        /// </value>
        public string ArtistRef { get; set; }

        /// <summary>
        /// Sets the artist name
        /// </summary>
        /// <value>
        /// The artist name
        /// </value>
        public string ArtistName { get; set; }

        /// <summary>
        /// Sets the publisher name
        /// </summary>
        /// <value>
        /// The publisher name
        /// </value>
        public string PublisherName { get; set; }

        /// <summary>
        /// Sets the publisher reference
        /// </summary>
        /// <value>
        /// The publisher reference
        /// </value>
        public string PublisherRef { get; set; }

        /// <summary>
        /// Sets the cover URL
        /// </summary>
        /// <value>
        /// The cover URL
        /// </value>
        public string CoverUrl { get; set; }

        /// <summary>
        /// Sets the link
        /// </summary>
        /// <value>
        /// The link
        /// </value>
        public LinkModel Link { get; set; }

        /// <summary>
        /// Sets the annotations
        /// </summary>
        /// <value>
        /// The annotations
        /// </value>
        public List<AnnotationInfoModel> Annotations { get; set; }
    }
}
