/*
 * Adapts an Android menu item to the command UI-state interface, so command code reads and sets
 * its checked, enabled and visible states directly on the item. On a non-checkable item, Checked
 * reads false and ignores writes. EditValue stores nothing.
 */
using DevExpress.Utils.Commands;
using Android.Views;
using Android.Widget;

namespace DevExpress.Mobile.DataGrid.Android {
	public class MenuItemCommandUIState : ICommandUIState {
		readonly IMenuItem item;
		public MenuItemCommandUIState(IMenuItem item) {
			this.item = item;
		}
		public bool Checked {
			get {
				if(item.IsCheckable) return item.IsChecked;
				return false;
			}
			set {
				if(item.IsCheckable)
					item.SetChecked(value);
			}
		}
		public object EditValue {
			get { return null; }
			set { }
		}
		public bool Enabled {
			get {
				return item.IsEnabled;
			}
			set {
				item.SetEnabled(value);
			}
		}
		public bool Visible {
			get {
				return item.IsVisible;
			}
			set {
				item.SetVisible(value);
			}
		}
	}
}
