/*
 * A plain data record holding an id, a text and a description.
 */
namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class Item
    {
        public string Id { set; get; }
        public string Text { set; get; }
        public string Description { set; get; }
    }
}
