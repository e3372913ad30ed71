using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SmartTenancy.Droid
{
    [Activity(Label = "SmartTenancy", Icon = "@drawable/icon", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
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

        // A tapped message notification brings the app back with the message's id.
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            string messageid = intent.GetStringExtra("messageid");
            if (messageid != null)
                App.Current.ShowMessage(messageid);
        }
    }
}
