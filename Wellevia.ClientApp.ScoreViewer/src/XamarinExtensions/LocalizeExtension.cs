/*
 * XAML markup extension whose content property is Text, so an element's inner text sets Text;
 * ProvideValue returns that string unchanged, or null when none was set.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer.XamarinExtensions
{
    [ContentProperty("Text")]
    public class LocalizeExtension : IMarkupExtension
    {
        string text;

        public string Text
        {
            set
            {
                text = value;
            }
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return text;
        }
    }
}
