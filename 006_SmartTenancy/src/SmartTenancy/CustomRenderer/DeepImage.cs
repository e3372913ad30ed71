using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    /// <summary>
    /// Image with a 5-unit margin on every side and a bindable base64 image string, which it shows.
    /// </summary>
    public class DeepImage : Image
    {

        public DeepImage()
            : base()
        {
            this.Margin = new Thickness(5, 5, 5, 5);
        }

        /// <summary>
        /// Value that ImageBase64 holds until another is set or bound.
        /// </summary>
        protected static readonly string DefaultImageBase64 = "R0lGODlhAQABAIAAAAAAAP///yH5BAEAAAAALAAAAAABAAEAAAIBRAA7";

        public static readonly BindableProperty ImageBase64Property = BindableProperty.Create<DeepImage, string>(p => p.ImageBase64, DefaultImageBase64, BindingMode.TwoWay,
            propertyChanged: (image, oldValue, newValue) => ((DeepImage)image).Source = ImageSource.FromStream(() => new System.IO.MemoryStream(System.Convert.FromBase64String(newValue))));

        public string ImageBase64
        {
            get { return (string)GetValue(ImageBase64Property); }
            set { SetValue(ImageBase64Property, value); }
        }

    }
}
