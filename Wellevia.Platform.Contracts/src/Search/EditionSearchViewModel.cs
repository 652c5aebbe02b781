/*
 * Describes one edition hit in search results, with the same filtering setters as the composition
 * hit: Guid-checked ids, a positive score, a cover image that needs an Id and text that never
 * stores null. List setters store a new deduplicated copy, so the list read back is not the
 * instance that was assigned, and later edits to the caller's list do not reach it. The featured,
 * restriction and slug properties, along with the multi-instrument flag, store whatever they are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System.Linq;

namespace Wellevia.Platform.Contracts.Search
{
    public class EditionSearchViewModel : ITopResult
    {
        public EditionSearchViewModel()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _editionId;
        public string EditionId
        {
            get { return _editionId; }
            set
            {
                if (Guid.TryParse(value, out var k)) _editionId = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _worktitleId;
        public string WorktitleId
        {
            get { return _worktitleId; }
            set
            {
                // Like EditionId, an unparsable value is ignored rather than clearing the field,
                // so once set it can only change to another Guid string.
                if (Guid.TryParse(value, out var k)) _worktitleId = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _score;
        public double Score
        {
            get { return _score; }
            set
            {
                // Zero, negatives and NaN are ignored: setting 0.5 then -1 leaves 0.5, and a fresh
                // object keeps the default 0. Positive infinity passes the check.
                if (!double.IsNaN(value) && value > 0) _score = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel _coverImage;
        public AssetModel CoverImage
        {
            get { return _coverImage; }
            set
            {
                // Same rule as the composition cover image, written with a null-conditional: null
                // or an image without an Id is ignored.
                if (value?.Id != null) _coverImage = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _worktitleTitle;
        public string WorktitleTitle
        {
            get { return _worktitleTitle; }
            set { _worktitleTitle = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _workTitleSubTitle;
        public string WorkTitleSubTitle
        {
            get { return _workTitleSubTitle; }
            set { _workTitleSubTitle = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _workTitleContributerRefs;
        public List<string> WorkTitleContributerRefs
        {
            get { return _workTitleContributerRefs; }
            // Distinct uses the default string comparison, so ["a", "A", "a"] becomes ["a", "A"];
            // a null list stays null instead of becoming empty.
            set { _workTitleContributerRefs = value?.Distinct().ToList(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _workTitleContributers;
        public List<string> WorkTitleContributers
        {
            get { return _workTitleContributers; }
            // Deduplicated independently of the refs list, so two contributors sharing one name
            // collapse to a single entry here while both refs remain, and the two lists cannot be
            // paired by position.
            set { _workTitleContributers = value?.Distinct().ToList(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _instrumentationIcons;
        public List<string> InstrumentationIcons
        {
            get { return _instrumentationIcons; }
            set { _instrumentationIcons = value?.Distinct().ToList(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _editionInstrumentation;
        public string EditionInstrumentation
        {
            get { return _editionInstrumentation; }
            set { _editionInstrumentation = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PublisherLink _publisher;
        public PublisherLink Publisher
        {
            get { return _publisher; }
            set
            {
                // Kept when it has either an Id or a name with non-whitespace text; a link with Id
                // null and Name "  " is dropped, and null never clears a stored publisher.
                if (value != null && (value.Id != null || !string.IsNullOrWhiteSpace(value.Name))) _publisher = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _genre;
        public List<string> Genre
        {
            get { return _genre; }
            set { _genre = value?.Distinct().ToList(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _workTitleOpus;
        public string WorkTitleOpus
        {
            get { return _workTitleOpus; }
            set { _workTitleOpus = value ?? string.Empty; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _hasMultiInstruments;
        public bool HasMultiInstruments
        {
            get { return _hasMultiInstruments; }
            set { _hasMultiInstruments = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isIpRestricted;
        public bool IsIpRestricted
        {
            get { return _isIpRestricted; }
            set { _isIpRestricted = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _slug;

        public string Slug
        {
            get { return _slug; }
            // Unlike the other text properties, null is stored as is here.
            set { _slug = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isFeatured;

        public bool IsFeatured
        {
            get { return _isFeatured; }
            set { _isFeatured = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _featuredDisplayOrder;

        public int FeaturedDisplayOrder
        {
            get { return _featuredDisplayOrder; }
            // Stored unchecked, so zero and negative orders are accepted.
            set { _featuredDisplayOrder = value; }
        }
    }
}
