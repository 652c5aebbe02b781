using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Music
{
    /// <summary>
    /// A graphic of an instrument edition, as tags and their values (file name, store item id).
    /// </summary>
    public class GraphicModel : Dictionary<string, string>
    {
    }
}
