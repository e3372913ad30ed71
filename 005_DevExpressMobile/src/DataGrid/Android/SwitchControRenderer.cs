/*
 * Renders a SwitchControl on Android by copying its on and off texts onto the native switch and
 * giving it a dark gray background under the Dark theme. These values are applied once, when an
 * element is attached; later property changes go only to the base renderer.
 */
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid.Theme;

namespace DevExpress.Mobile.DataGrid.Android {
	using System.ComponentModel;
	using Xamarin.Forms;
	using Xamarin.Forms.Platform.Android;

	public class SwitchControRenderer : Xamarin.Forms.Platform.Android.SwitchRenderer {

		public SwitchControRenderer() {
		}

		DevExpress.Mobile.DataGrid.Internal.SwitchControl SwitchControl {
			get { return Element as DevExpress.Mobile.DataGrid.Internal.SwitchControl; }
		}
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e) {
			base.OnElementChanged(e);
			if(Control != null) {
				// A null text leaves the native switch's own label in place.
				if(SwitchControl.TextOff != null) Control.TextOff = SwitchControl.TextOff;
				if(SwitchControl.TextOn != null) Control.TextOn = SwitchControl.TextOn;
				if(ThemeManager.ThemeName == "Dark")
					Control.SetBackgroundColor(Color.FromRgb(33,33,33).ToAndroid());
			}
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
		}
	}
}
