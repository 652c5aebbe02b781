using System.Collections.Generic;
using System.Linq;

namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Represents obj to individual instrument in list.
    /// </summary>
    public class InstrumentationModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentationModel"/> class.
        /// </summary>
        /// <param name="icon">Instrument icon.</param>
        /// <param name="iconColor">Instrument icon color.</param>
        public InstrumentationModel(string icon, string iconColor)
        {
            // Both setters are private, so icon and colour are fixed once the object is built.
            // Null or empty strings are stored without being checked.
            this.Icon = icon;
            this.IconColor = iconColor;
        }

        /// <summary>
        /// One model per icon name, with no colour; null for a null list.
        /// </summary>
        public static IList<InstrumentationModel> CreateInstance(IEnumerable<string> icons)
        {
            return icons?.Select(icon => new InstrumentationModel(icon, null)).ToList();
        }

        /// <summary>
        /// Gets or sets instrument icon color.
        /// </summary>
        /// <value>Icon color.</value>
        public string IconColor { get; private set; }

        /// <summary>
        /// Gets or sets instrument icon.
        /// </summary>
        /// <value>Instrumen icon.</value>
        public string Icon { get; private set; }
    }
}
