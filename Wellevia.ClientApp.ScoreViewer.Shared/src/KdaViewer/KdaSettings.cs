using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer {
    /// <summary>
    /// Settings used to open a score; only Clear resets the fields.
    /// </summary>
    public class KdaSettings {
        KdaStoreItem _model;

        string _apiUrl;

        int _startingPage;

        string _layerId;

        ScoreSourceType _source;

        bool _isTemporary;

        ScoreConfig _scoreConfig;

        string _scoreSessionId;

        public KdaStoreItem Model {
            get => _model;
            set => _model = value;
        }

        public string ApiUrl {
            get => _apiUrl;
            set => _apiUrl = value;
        }

        public int StartingPage {
            get => _startingPage;
            set => _startingPage = value;
        }

        public string LayerId {
            get => _layerId;
            set => _layerId = value;
        }

        public ScoreSourceType Source {
            get => _source;
            set => _source = value;
        }

        public bool IsTemporary {
            get => _isTemporary;
            set => _isTemporary = value;
        }

        public ScoreConfig Config {
            get => _scoreConfig;
            set => _scoreConfig = value;
        }

        public string ScoreSessionId {
            get => _scoreSessionId;
            set => _scoreSessionId = value;
        }

        /// <summary>
        /// The score the viewer opens: its reference, as asked for (Ref), and as an instrument or
        /// an instrument version; IsInstrumentPublished asks for it as an instrument version.
        /// </summary>
        public string Ref { get; set; }

        public string InstrumentRef { get; set; }

        public string InstrumentVersionRef { get; set; }

        public bool IsInstrumentVersion { get; set; }

        public bool IsInstrumentPublished { get; set; }

        public string LinkId { get; set; }

        public global::Wellevia.Shared.LinkType LinkType { get; set; }

        public string Title { get; set; }

        public string ArtistName { get; set; }

        public bool IsUnavailable { get; set; }

        /// <summary>
        /// How the user works on the score, and whether the user's own or encapsulated layers are
        /// annotated.
        /// </summary>
        public KdaMode Mode { get; set; }

        public bool KdaUserAnnotationMode { get; set; }

        public bool EncapsulatedUserAnnotationMode { get; set; }

        /// <summary>
        /// The token the score is streamed with.
        /// </summary>
        public string StreamToken { get; set; }

        public string BranchName { get; set; }

        public string AuthorizationTokenType { get; set; }

        public string AccessToken { get; set; }

        public string AccessKey { get; set; }

        public System.DateTime? Ultimatum { get; set; }

        public string TelemetryContext { get; set; }

        /// <summary>
        /// An upload not sent yet: the file it came from, the file on the device, its queue entry and
        /// the score the server made of it.
        /// </summary>
        public string OriginalInstrumentUri { get; set; }

        public string PendingInstrumentVersionPath { get; set; }

        public string PendingInstrumentVersionGuid { get; set; }

        public KdaStoreItem ResultingInstrumentVersionModel { get; set; }

        /// <summary>
        /// Resets to defaults. The strings become empty, but ScoreSessionId becomes null, and
        /// Source falls back to KnownSource.
        /// </summary>
        public void Clear() {
            _model = null;
            _apiUrl = string.Empty;
            _startingPage = 0;

            _layerId = string.Empty;
            _source = ScoreSourceType.KnownSource;
            _isTemporary = false;

            _scoreConfig = null;
            _scoreSessionId = null;
        }
    }
}
