using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SmartTenancy.Droid
{
    [Activity(Label = "SmartTenancy", Icon = "@drawable/icon", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The grid's platform starts first, so its renderers are loaded when Xamarin.Forms
            // looks for renderers.
            DevExpress.Mobile.Forms.Init();
            Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
