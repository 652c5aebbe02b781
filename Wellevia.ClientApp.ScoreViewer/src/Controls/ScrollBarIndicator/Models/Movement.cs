/*
 * Three setter-only values, a start page, an end page and a description, stored as given with no
 * check that the end page comes after the start.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator.Models
{
  public class Movement
  {
    private int _startPage;
    private int _endPage;
    private string _description;

    public Movement() { }

    public int StartPage
    {
      set => _startPage = value;
    }

    public int EndPage
    {
      set => _endPage = value;
    }

    public string Description
    {
      set => _description = value;
    }
  }
}
