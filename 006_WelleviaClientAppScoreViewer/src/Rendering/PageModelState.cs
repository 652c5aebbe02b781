namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using global::KdaViewer.Models;

  /// <summary>
  /// Holds PageModel state
  /// </summary>
  public class PageModelState
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public PageModelState(PageModel pageModel, byte[] data, bool didLoadSuccessfuly)
    {
      // ImageUrl and IsMusic read through PageModel, so a null model makes them throw when
      // accessed.
      PageModel = pageModel;
      Data = data;
      // Unlike the other members, DidLoadSuccessfully can be changed after construction.
      DidLoadSuccessfully = didLoadSuccessfuly;
    }

    /// <summary>
    /// Model
    /// </summary>
    public PageModel PageModel { get; private set; }
    /// <summary>
    /// Image Url
    /// </summary>
    public string ImageUrl => PageModel.ImageUrl;
    /// <summary>
    /// Data
    /// </summary>
    public byte[] Data { get; private set; }
    /// <summary>
    /// Is Music
    /// </summary>
    public bool IsMusic => PageModel.IsMusicPage;
    /// <summary>
    /// Is Loaded
    /// </summary>
    public bool DidLoadSuccessfully { get; set; }

    /// <summary>
    /// Drops the page's data; the state stays for hit tests.
    /// </summary>
    public void Release()
    {
      Data = null;
      DidLoadSuccessfully = false;
    }
  }
}
