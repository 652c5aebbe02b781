/*
 * Holds one composition hit from a search, with setters that filter what they accept instead of
 * throwing. The id is kept only when it parses as a Guid, the cover image only when it carries an
 * Id, and the score only when it is a positive number. A rejected value is dropped silently and
 * the previous value stays. Text setters turn null into an empty string, though a text property
 * that was never assigned still reads as null.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Search
{
    public class CompositionSearchViewModel : ITopResult
    {
        public CompositionSearchViewModel()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _compositionId;
        public string CompositionId
        {
            get { return _compositionId; }
            set
            {
                // The string is stored as given, not reformatted: "not-a-guid" or null keeps the
                // old value, while a hyphen-free 32-digit Guid is accepted and kept without
                // hyphens.
                if (Guid.TryParse(value, out var k)) _compositionId = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _coverImage;
        public AssetModel CoverImage
        {
            get { return _coverImage; }
            set
            {
                // A null image or one whose Id is null is ignored, so assigning null cannot clear
                // an existing cover.
                if (value != null && (value.Id != null)) _coverImage = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _title;
        public string Title
        {
            get { return _title; }
            set { _title = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _subTitle;
        public string SubTitle
        {
            get { return _subTitle; }
            set { _subTitle = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;
        public string Description
        {
            get { return _description; }
            set { _description = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _composerArtistRef;
        public string ComposerArtistRef
        {
            get { return _composerArtistRef; }
            set { _composerArtistRef = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _composerArtistName;
        public string ComposerArtistName
        {
            get { return _composerArtistName; }
            set { _composerArtistName = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _score;
        public double Score
        {
            get { return _score; }
            set
            {
                if (!double.IsNaN(value) && value > 0) _score = value;
            }
        }
    }
}
