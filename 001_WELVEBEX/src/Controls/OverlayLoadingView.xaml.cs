/*
 * Loading overlay control with two text properties that pages can set through data binding;
 * unbound, they hold the defaults given below.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Controls
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverlayLoadingView : ContentView
    {
        /// <summary>
        /// The default binding mode is TwoWay, so a value set on the control is also written back
        /// to a bound source property.
        /// </summary>
        public static readonly BindableProperty MessageTextProperty =
            BindableProperty.Create("MessageText", typeof(string), typeof(OverlayLoadingView), "Performing Action...", BindingMode.TwoWay);

        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }

        public static readonly BindableProperty MessageText2Property =
            BindableProperty.Create("MessageText2", typeof(string), typeof(OverlayLoadingView), "Please wait", BindingMode.TwoWay);

        /// <summary>
        /// Second line of text, defaulting to "Please wait", with the same two-way behaviour.
        /// </summary>
        public string MessageText2
        {
            get { return (string)GetValue(MessageText2Property); }
            set { SetValue(MessageText2Property, value); }
        }


        public OverlayLoadingView()
        {
            // Builds the child elements declared in the compiled XAML markup.
            InitializeComponent();

 
        }
    }
}
