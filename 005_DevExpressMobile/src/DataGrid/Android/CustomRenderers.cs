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
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.Core.Themes;
using Android.Content;
using Android.Content.Res;
using System.Runtime.CompilerServices;
using Android.Views;
using Android.Content.PM;
using Java.IO;
using Android.Views.InputMethods;

[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.AdornerView), typeof(DevExpress.Mobile.DataGrid.Android.AdornerViewRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.GradientBoxView), typeof(DevExpress.Mobile.DataGrid.Android.GradientBoxViewRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.SwitchControl), typeof(DevExpress.Mobile.DataGrid.Android.SwitchControRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.PickerControl), typeof(DevExpress.Mobile.DataGrid.Android.PickerControlRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.LabelControl), typeof(DevExpress.Mobile.DataGrid.Android.LabelControlRenderer))]
[assembly: ExportRenderer(typeof(PopupMenuView), typeof(DevExpress.Mobile.DataGrid.Android.PopupMenuRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.GridControl), typeof(DevExpress.Mobile.DataGrid.Android.GridControlRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.ExtendedScrollView), typeof(DevExpress.Mobile.DataGrid.Android.ExtendedScrollViewRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.SegmentedButtonControl), typeof(DevExpress.Mobile.DataGrid.Android.DroidSegmentedButtonControlRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.DataGrid.Internal.RowContainer), typeof(DevExpress.Mobile.DataGrid.Android.RowContainerRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(DevExpress.Mobile.Core.HyperlinkEdit), typeof(DevExpress.Mobile.Core.Android.HyperlinkEditRenderer))]
[assembly: Xamarin.Forms.Dependency(typeof(DevExpress.Mobile.DataGrid.Android.DroidDisplayService))]
[assembly: Xamarin.Forms.Dependency(typeof(DevExpress.Mobile.Core.Internal.DroidGlobalizationService))]
namespace DevExpress.Mobile.DataGrid.Android {
}
