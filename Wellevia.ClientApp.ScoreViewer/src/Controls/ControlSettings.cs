/*
 * Holds what a score viewer session runs with: a store item and a session id whose setters refuse
 * missing values, a set of permission switches, and the list of views that draw with these
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public class ControlSettings
  {
    private KdaStoreItem _resource;
    private string _scoreSessionId;
    
    public KdaStoreItem Resource
    {
      // A null store item throws ArgumentNullException on assignment, so once the field is set it
      // cannot be put back to null through this property.
      set => _resource = value ?? throw new ArgumentNullException(nameof(value));
    }

    public string ScoreSessionId
    {
      // Both null and the empty string are refused, each with ArgumentNullException. A
      // whitespace-only id is accepted.
      set => _scoreSessionId = !string.IsNullOrEmpty(value) ? value : throw new ArgumentNullException(nameof(value));
    }

    /// <summary>
    /// What the user may do in the viewer; each switch is set by the layer list.
    /// </summary>
    public bool AllowAddLayer { get; set; }
    /// <summary>
    /// These are auto-properties with no initialiser, so every switch starts false until it is set.
    /// </summary>
    public bool AllowDeleteBookmark { get; set; }
    public bool AllowDeleteLayer { get; set; }
    public bool AllowDownloadScore { get; set; }
    public bool AllowEditLayer { get; set; }
    public bool AllowEditScore { get; set; }
    public bool AllowHideShowLayer { get; set; }
    public bool AllowModifyLayer { get; set; }
    public bool AllowOpenPeviousVersion { get; set; }
    public bool AllowPrint { get; set; }
    public bool AllowSaveScore { get; set; }
    public bool AllowScoreInformation { get; set; }
    public bool AllowScoreNavigation { get; set; }
    public bool AllowScoreSharing { get; set; }
    public bool AllowToggleZoom { get; set; }
    public bool AllowToggleBookmark { get; set; }
    public bool AllowUpdateLayer { get; set; }
    public bool AllowUpdateScore { get; set; }
    public bool AllowZoomOut { get; set; }
    public bool AllowLinkLayerToScore { get; set; }
    public bool AllowEditFinalScore { get; set; }
    public bool AllowOpenFile { get; set; }
    public bool AllowOpenOriginalFile { get; set; }

    /// <summary>
    /// The canvases that draw with these settings.
    /// </summary>
    public IList<Xamarin.Forms.View> Controls { get; } = new List<Xamarin.Forms.View>();
  }
}
