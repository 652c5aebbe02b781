using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  /// <summary>
  /// Both setters reject null, and ScoreSessionId also rejects an empty string, throwing
  /// ArgumentNullException.
  /// </summary>
  public class ControlSettings
  {
    private KdaStoreItem _resource;
    private string _scoreSessionId;
    
    public KdaStoreItem Resource
    {
      set => _resource = value ?? throw new ArgumentNullException(nameof(value));
    }

    public string ScoreSessionId
    {
      set => _scoreSessionId = !string.IsNullOrEmpty(value) ? value : throw new ArgumentNullException(nameof(value));
    }
  }
}
