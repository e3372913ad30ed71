// Part of the replacement for the grid library's core: columns, the cell view each kind of column
// shows, and column generation from value types.
using System;
using Xamarin.Forms;
using DevExpress.Mobile.DataGrid.Internal;

namespace DevExpress.Data {
	public enum ColumnGroupInterval { Default, Value }
	/// <summary>
	/// The grid shows rows in source order (within groups); it does not sort.
	/// </summary>
	public enum ColumnSortMode { Default, Value }
}
namespace DevExpress.Mobile.DataGrid {
	using DevExpress.Data;
	public enum AutoGenerateColumnsMode { Auto, None }
	public enum ColumnContentAlignment { Start, Center, End }
	public enum RowEditMode { None, Inline, Popup }

	public class GridRowStyle {
		public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
	}
	/// <summary>
	/// A column shows the FieldName property of each row's object. Width is a weight: the widths of
	/// the shown columns share the grid's width. The grouped column is shown in the group rows only.
	/// </summary>
	public abstract class GridColumn {
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public double Width { get; set; } = 10000;
		public ColumnContentAlignment ContentAlignment { get; set; }
		public ColumnSortMode SortMode { get; set; }
		public bool IsGrouped { get; set; }
		public ColumnGroupInterval GroupInterval { get; set; }
		/// <summary>
		/// A composite format for the value, e.g. "{0:d}".
		/// </summary>
		public string DisplayFormat { get; set; }
		public bool IsReadOnly { get; set; }

		internal TextAlignment CellAlignment { get { return (TextAlignment)ContentAlignment; } }
		internal virtual View CreateCellView() {
			return new LabelControl { HorizontalTextAlignment = CellAlignment, VerticalTextAlignment = TextAlignment.Center };
		}
		internal virtual void ShowValue(View cell, object value, string displayText, object dataObject) {
			((LabelControl)cell).LabelText = displayText;
		}
	}
	public class TextColumn : GridColumn {
	}
	public class NumberColumn : GridColumn {
	}
	public class ImageColumn : GridColumn {
		internal override View CreateCellView() {
			return new Image { Aspect = Aspect.AspectFit, HorizontalOptions = new LayoutOptions((LayoutAlignment)ContentAlignment, false) };
		}
		internal override void ShowValue(View cell, object value, string displayText, object dataObject) {
			((Image)cell).Source = value as ImageSource;
		}
	}
	/// <summary>
	/// Cells made from CellTemplate, bound to the row's object; without a template the value shows as
	/// text.
	/// </summary>
	public class Column : GridColumn {
		public DataTemplate CellTemplate { get; set; }
		internal override View CreateCellView() {
			return CellTemplate == null ? base.CreateCellView() : (View)CellTemplate.CreateContent();
		}
		internal override void ShowValue(View cell, object value, string displayText, object dataObject) {
			if(CellTemplate == null)
				base.ShowValue(cell, value, displayText, dataObject);
			else
				cell.BindingContext = dataObject;
		}
	}
}
namespace DevExpress.Mobile.DataGrid.Internal {
	public static class GridColumnAutoGenerator {
		/// <summary>
		/// Text for strings, dates, flags and enums, Number for numbers, Image for images; null for
		/// any other type.
		/// </summary>
		public static GridColumn TryCreateColumnByValueType(Type type, string fieldName) {
			type = Nullable.GetUnderlyingType(type) ?? type;
			TypeCode code = Type.GetTypeCode(type);
			GridColumn column;
			if(type.IsEnum || code == TypeCode.String || code == TypeCode.DateTime || code == TypeCode.Boolean || code == TypeCode.Char)
				column = new TextColumn();
			else if(code >= TypeCode.SByte && code <= TypeCode.Decimal)
				column = new NumberColumn();
			else if(typeof(ImageSource).IsAssignableFrom(type))
				column = new ImageColumn();
			else
				return null;
			column.FieldName = fieldName;
			column.Caption = fieldName;
			return column;
		}
	}
}
