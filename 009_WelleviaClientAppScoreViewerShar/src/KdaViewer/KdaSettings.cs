using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer {
    /// <summary>
    /// Settings used to open a score. The properties are write-only; only Clear resets the fields.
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
            set => _model = value;
        }

        public string ApiUrl {
            set => _apiUrl = value;
        }

        public int StartingPage {
            set => _startingPage = value;
        }

        public string LayerId {
            set => _layerId = value;
        }

        public ScoreSourceType Source {
            set => _source = value;
        }

        public bool IsTemporary {
            set => _isTemporary = value;
        }

        public ScoreConfig Config {
            set => _scoreConfig = value;
        }

        public string ScoreSessionId {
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
