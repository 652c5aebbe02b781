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
