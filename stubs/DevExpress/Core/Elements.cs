// Part of the replacement for the grid library's core: the editor and menu elements the platform
// layer renders, and small helpers it calls.
using System;
using System.Collections.Generic;
using DevExpress.Utils.Commands;
using Xamarin.Forms;

namespace DevExpress.Mobile.Core {
	/// <summary>
	/// A link: shows DisplayText, which opens EditValue when it is set.
	/// </summary>
	public class HyperlinkEdit : View {
		public static readonly BindableProperty EditValueProperty = BindableProperty.Create(nameof(EditValue), typeof(object), typeof(HyperlinkEdit));
		public static readonly BindableProperty NullValueProperty = BindableProperty.Create(nameof(NullValue), typeof(object), typeof(HyperlinkEdit));
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(HyperlinkEdit));
		public static readonly BindableProperty NullTextProperty = BindableProperty.Create(nameof(NullText), typeof(string), typeof(HyperlinkEdit));
		public object EditValue { get { return GetValue(EditValueProperty); } set { SetValue(EditValueProperty, value); } }
		public object NullValue { get { return GetValue(NullValueProperty); } set { SetValue(NullValueProperty, value); } }
		public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
		public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }
		/// <summary>
		/// NullText while there is no value, else Text, or the value itself when Text is not set.
		/// </summary>
		public string DisplayText {
			get {
				if(EditValue == null || Equals(EditValue, NullValue))
					return NullText;
				return Text ?? EditValue.ToString();
			}
		}
	}
	public class PopupMenuItem {
		public string Caption { get; set; }
		public bool IsCheckable { get; set; }
		public event EventHandler Click;
		internal void RaiseClick(object sender) {
			Click?.Invoke(sender, EventArgs.Empty);
		}
	}
	public interface IPopupMenuNativeCallback {
		void Open();
		void Close();
	}
	/// <summary>
	/// A context menu; the platform shows it natively once Open is called.
	/// </summary>
	public class PopupMenuView : View {
		IPopupMenuNativeCallback nativeCallback;
		public IList<PopupMenuItem> Items { get; } = new List<PopupMenuItem>();
		public void RegisterNativeCallback(IPopupMenuNativeCallback callback) {
			nativeCallback = callback;
		}
		public void Open() {
			nativeCallback?.Open();
		}
		public void Close() {
			nativeCallback?.Close();
		}
		public void OnMenuItemClick(PopupMenuItem item) {
			Close();
			item.RaiseClick(this);
		}
	}
	public static class VisualElementHelper {
		/// <summary>
		/// The nearest ancestor that is a VisualElement, or null.
		/// </summary>
		public static VisualElement GetParentView(VisualElement view) {
			Element parent = view?.Parent;
			while(parent != null && !(parent is VisualElement))
				parent = parent.Parent;
			return (VisualElement)parent;
		}
	}
}
namespace DevExpress.Mobile.DataGrid {
	using DevExpress.Mobile.Core;
	public class MenuItemUpdateUIEventArgs : EventArgs {
		public PopupMenuItem Item { get; set; }
		public ICommandUIState State { get; set; }
	}
}
namespace DevExpress.Utils {
	public static class DXColor {
		public static bool IsEmpty(Color color) {
			return color.IsDefault;
		}
	}
}
namespace DevExpress.Utils.Commands {
	public interface ICommandUIState {
		bool Checked { get; set; }
		object EditValue { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
	}
}
