/*
 * Maps two numbers onto a Grid: PenSize's text is read as a hex background colour, and PenRadius
 * scales the requested height.
 */
using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    public class GridExtension : Grid
    {
        public Double PenSize
        {
            set
            {
                this.BackgroundColor = Xamarin.Forms.Color.FromHex(value.ToString());
            }
        }

        public Double PenRadius
        {
            set
            {
                // A value of 1.5 requests a height of 30.
                this.HeightRequest = 20 * Convert.ToDouble(value.ToString());
            }
        }
    }
}
