// Part of the replacement for the grid library's core: the views a grid is built of and the cell
// editors, as the platform layer (005) renders them, with the hooks it calls back through.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid.Internal {
	public static class GridControlHelper {
		internal static bool PlatformInitialized { get; private set; }
		internal static bool RendererLoaded { get; private set; }
		/// <summary>
		/// Set once the platform's services are registered.
		/// </summary>
		public static void SetPlatformInitialized(bool value) {
			PlatformInitialized = value;
		}
		/// <summary>
		/// Set once the platform renders grids natively.
		/// </summary>
		public static void SetRendererLoaded(bool value) {
			RendererLoaded = value;
		}
	}
	public interface IAndroidThemeChanger {
		bool IsThemeChanged { get; }
		void RefreshTheme();
	}
	public interface IVirtualRowContainerNativeElement {
		bool IsHidden { get; set; }
	}
	public interface IVirtualRowContainerNativeAccess {
		IVirtualRowContainerNativeElement NativeElement { get; set; }
	}
	/// <summary>
	/// One row of a grid: the caption row, a group row or a data row (RowHandle 0 or more), with one
	/// cell view per shown column.
	/// </summary>
	public class RowContainer : Grid, IVirtualRowContainerNativeAccess {
		internal readonly List<KeyValuePair<GridColumn, View>> Cells = new List<KeyValuePair<GridColumn, View>>();
		public RowContainer(int rowHandle) {
			RowHandle = rowHandle;
			RowSpacing = 0;
			ColumnSpacing = 0;
		}
		/// <summary>
		/// -1 for the caption row and group rows.
		/// </summary>
		public int RowHandle { get; }
		public IVirtualRowContainerNativeElement NativeElement { get; set; }
	}
	public interface INativeScrollView {
		void ScrollTo(Point offset, bool animated);
	}
	public interface IExtendedScrollView {
		void SetOffset(Point offset);
		void RegisterNativeScrollView(INativeScrollView nativeScrollView);
	}
	/// <summary>
	/// The scrolling part of a grid; Offset follows the native scroll position. The grid never
	/// scrolls it by itself, so the native scroll view it is registered with is not kept.
	/// </summary>
	public class ExtendedScrollView : ScrollView, IExtendedScrollView {
		public Point Offset { get; private set; }
		public bool PreventAndroidScrolling { get; set; }
		void IExtendedScrollView.SetOffset(Point offset) {
			Offset = offset;
		}
		void IExtendedScrollView.RegisterNativeScrollView(INativeScrollView nativeScrollView) {
		}
	}
	/// <summary>
	/// The bar a pull at the top of the grid shows; Progress runs to 100.
	/// </summary>
	public class PullToRefreshView : View {
		public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(int), typeof(PullToRefreshView), 0);
		public PullToRefreshView() {
			IsVisible = false;
		}
		public int Progress { get { return (int)GetValue(ProgressProperty); } set { SetValue(ProgressProperty, value); } }
		public bool Visibility { get { return IsVisible; } set { IsVisible = value; } }
	}
	/// <summary>
	/// A cell's text; LabelText is shown as the label's Text.
	/// </summary>
	public class LabelControl : Label {
		public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(LabelControl), null, propertyChanged: (bindable, oldValue, newValue) => ((Label)bindable).Text = (string)newValue);
		public static readonly BindableProperty FontUnderlineProperty = BindableProperty.Create(nameof(FontUnderline), typeof(bool), typeof(LabelControl), false);
		public static readonly BindableProperty FontStrikeoutProperty = BindableProperty.Create(nameof(FontStrikeout), typeof(bool), typeof(LabelControl), false);
		public string LabelText { get { return (string)GetValue(LabelTextProperty); } set { SetValue(LabelTextProperty, value); } }
		public bool FontUnderline { get { return (bool)GetValue(FontUnderlineProperty); } set { SetValue(FontUnderlineProperty, value); } }
		public bool FontStrikeout { get { return (bool)GetValue(FontStrikeoutProperty); } set { SetValue(FontStrikeoutProperty, value); } }
	}
	public class PickerControl : Picker {
		public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(PickerControl), Color.Default);
		public static readonly BindableProperty FontProperty = BindableProperty.Create(nameof(Font), typeof(Font), typeof(PickerControl), Font.Default);
		public static readonly BindableProperty ShowHintProperty = BindableProperty.Create(nameof(ShowHint), typeof(bool), typeof(PickerControl), true);
		public Color FontColor { get { return (Color)GetValue(FontColorProperty); } set { SetValue(FontColorProperty, value); } }
		public Font Font { get { return (Font)GetValue(FontProperty); } set { SetValue(FontProperty, value); } }
		public bool ShowHint { get { return (bool)GetValue(ShowHintProperty); } set { SetValue(ShowHintProperty, value); } }
	}
	public class SwitchControl : Switch {
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}
	/// <summary>
	/// A box filled left to right from Color to Color2.
	/// </summary>
	public class GradientBoxView : BoxView {
		public static readonly BindableProperty Color2Property = BindableProperty.Create(nameof(Color2), typeof(Color), typeof(GradientBoxView), Color.Default);
		public Color Color2 { get { return (Color)GetValue(Color2Property); } set { SetValue(Color2Property, value); } }
	}
	/// <summary>
	/// A layer over other views that takes their touches unless it is InputTransparent.
	/// </summary>
	public class AdornerView : View {
	}
	public class SegmentedButton {
		public string Text { get; set; }
	}
	public interface ISegmentedControlNativeCallback {
		void NotifyButtonCollectionChanged();
	}
	/// <summary>
	/// A row of buttons of which one, CheckedButtonIndex, is checked.
	/// </summary>
	public class SegmentedButtonControl : View {
		public static readonly BindableProperty CheckedButtonIndexProperty = BindableProperty.Create(nameof(CheckedButtonIndex), typeof(int), typeof(SegmentedButtonControl), -1, BindingMode.TwoWay);
		ISegmentedControlNativeCallback nativeCallback;
		public SegmentedButtonControl() {
			var buttons = new ObservableCollection<SegmentedButton>();
			buttons.CollectionChanged += (sender, e) => nativeCallback?.NotifyButtonCollectionChanged();
			Buttons = buttons;
		}
		public IList<SegmentedButton> Buttons { get; }
		public int CheckedButtonIndex { get { return (int)GetValue(CheckedButtonIndexProperty); } set { SetValue(CheckedButtonIndexProperty, value); } }
		public void SetNativeCallback(ISegmentedControlNativeCallback callback) {
			nativeCallback = callback;
		}
	}
}
