// Part of the replacement for the grid library's core: the grid's event arguments.
using System;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid {
	public class RowEventArgs : EventArgs {
		public RowEventArgs(int rowHandle) {
			RowHandle = rowHandle;
		}
		public int RowHandle { get; }
	}
	public class RowTapEventArgs : RowEventArgs {
		public RowTapEventArgs(int rowHandle) : base(rowHandle) {
		}
	}
	public delegate void CustomizeCellEventHandler(CustomizeCellEventArgs e);
	/// <summary>
	/// Raised for every data cell each time the grid paints it. The colours come in as the theme would
	/// paint the cell; the grid uses the colours set here only when Handled is set.
	/// </summary>
	public class CustomizeCellEventArgs {
		internal CustomizeCellEventArgs(int rowHandle, string displayText, bool isSelected) {
			RowHandle = rowHandle;
			DisplayText = displayText;
			IsSelected = isSelected;
		}
		public int RowHandle { get; }
		public string DisplayText { get; }
		public bool IsSelected { get; }
		public Color BackgroundColor { get; set; }
		public Color ForeColor { get; set; }
		public bool Handled { get; set; }
	}
}
