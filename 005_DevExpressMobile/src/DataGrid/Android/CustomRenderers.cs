using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using DevExpress.Mobile.DataGrid.Internal;
using Xamarin.Forms.Internals;
using Android.Util;
using Android.Graphics;
using DevExpress.Mobile.DataGrid.Theme;
using Android.Graphics.Drawables;
using DevExpress.Mobile.Core.Native;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.Forms.UserInterface.DataGrid;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.Core.Themes;
using Android.Content;
using Android.Content.Res;
using System.Runtime.CompilerServices;
using Android.Views;
using Android.Content.PM;
using Java.IO;
using Android.Views.InputMethods;

[assembly: Xamarin.Forms.Platform.Android.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.AdornerView), typeof(DevExpress.Mobile.DataGrid.Android.AdornerViewRenderer))]
[assembly: Xamarin.Forms.Platform.Android.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.GradientBoxView), typeof(DevExpress.Mobile.DataGrid.Android.GradientBoxViewRenderer))]
[assembly: Xamarin.Forms.Platform.Android.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.SwitchControl), typeof(DevExpress.Mobile.DataGrid.Android.SwitchControRenderer))]
[assembly: Xamarin.Forms.Platform.Android.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.PickerControl), typeof(DevExpress.Mobile.DataGrid.Android.PickerControlRenderer))]
[assembly: Xamarin.Forms.Platform.Android.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.LabelControl), typeof(DevExpress.Mobile.DataGrid.Android.LabelControlRenderer))]
[assembly: ExportRenderer(typeof(PopupMenuView), typeof(DevExpress.Mobile.DataGrid.Android.PopupMenuRenderer))]
[assembly: Xamarin.Forms.Dependency(typeof(DevExpress.Mobile.DataGrid.Android.DroidDisplayService))]
[assembly: Xamarin.Forms.Dependency(typeof(DevExpress.Mobile.Core.Internal.DroidGlobalizationService))]
namespace DevExpress.Mobile.DataGrid.Android {
}
