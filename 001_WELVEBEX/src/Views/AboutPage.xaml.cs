/*
 * Xamarin.Forms page whose constructor only loads its XAML-defined layout.
 */
using Xamarin.Forms;

namespace WELVEBEX.Views
{
    public partial class AboutPage : ContentPage
    {

        public AboutPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
