// Part of the replacement for the grid library's core: the grid view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid.Definitions;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid.Services;
using DevExpress.Mobile.DataGrid.Theme;
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid {
	/// <summary>
	/// Shows the rows of ItemsSource below a caption row, in a scroll view: a RowContainer per group
	/// (when a column is grouped) and per data row, with a cell view per shown column. Data rows have
	/// the handles 0..RowCount-1 in the order shown. A tap on a data row selects it and raises RowTap.
	/// Platform services registered in GlobalServices are used when present: a source factory,
	/// cultures, screen sizes, gestures and the native tree.
	/// </summary>
	public class GridControl : Grid, IDisposable, IAndroidThemeChanger, IThemeChangingHandler, IGestureRecognizerDelegate {
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(GridControl), null, propertyChanged: (bindable, oldValue, newValue) => ((GridControl)bindable).OnItemsSourceChanged());

		readonly RowContainer header = new RowContainer(-1);
		readonly StackLayout rowsPanel = new StackLayout { Spacing = 0 };
		readonly ExtendedScrollView scrollView;
		// Group and data rows as shown.
		readonly List<RowContainer> rows = new List<RowContainer>();
		// Data rows handed to the platform's gesture service.
		readonly List<RowContainer> gestureRows = new List<RowContainer>();
		IGridDataSource dataSource;

		public GridControl() {
			RowSpacing = 0;
			ColumnSpacing = 0;
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			scrollView = new ExtendedScrollView { Content = rowsPanel };
			Children.Add(header, 0, 0);
			Children.Add(scrollView, 0, 1);
			Children.Add(new PullToRefreshView(), 0, 1);
			Columns.CollectionChanged += (sender, e) => RefreshData();
			ThemeManager.AddThemeChangedHandler(this);
		}

		/// <summary>
		/// A list (followed when it notifies changes), or any source the platform's factory reads.
		/// </summary>
		public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
		public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
		/// <summary>
		/// Unless None, a grid without columns shows one per property of the source's items.
		/// </summary>
		public AutoGenerateColumnsMode AutoGenerateColumnsMode { get; set; }
		public double MinRowHeight { get; set; }
		public bool ShowGroupHeader { get; set; } = true;
		public GridRowStyle RowStyle { get; set; }
		// The grid offers no row editing, deleting or filter panel; these say so.
		public bool AllowDeleteRows { get; set; }
		public bool AllowEditRows { get; set; }
		public bool AutoFilterPanelVisibility { get; set; }
		public bool IsPullToRefreshEnabled { get; set; }
		public bool IsLoadedInVisualTree { get; private set; }
		public bool IsThemeChanged { get; private set; }

		public event EventHandler<RowTapEventArgs> RowTap;
		public event EventHandler<RowEventArgs> SelectionChanged;
		public event CustomizeCellEventHandler CustomizeCell;

		public int RowCount { get { return dataSource == null ? 0 : dataSource.RowCount; } }
		/// <summary>
		/// Null for a handle that is not a data row's.
		/// </summary>
		public IRowData GetRow(int rowHandle) {
			return dataSource?.GetRow(rowHandle, null);
		}
		/// <summary>
		/// -1 when no row is selected. A new source starts with its first row selected, and
		/// SelectionChanged tells so.
		/// </summary>
		public int SelectedRowHandle {
			get { return dataSource == null ? -1 : dataSource.SelectedRow; }
			set {
				if(dataSource == null || value == SelectedRowHandle) return;
				dataSource.SelectedRow = value;
				Redraw(false);
				SelectionChanged?.Invoke(this, new RowEventArgs(SelectedRowHandle));
			}
		}
		public object SelectedDataObject { get { return GetRow(SelectedRowHandle)?.DataObject; } }
		public T GetService<T>() where T : class {
			return GlobalServices.Instance.GetService<T>();
		}

		/// <summary>
		/// Reads the source again and rebuilds the rows.
		/// </summary>
		public void RefreshData() {
			(dataSource as ListGridDataSource)?.Reload(Columns.FirstOrDefault(column => column.IsGrouped)?.FieldName);
			BuildRows();
		}
		/// <summary>
		/// Paints every cell again (raising CustomizeCell); with reloadData the source is read again
		/// first.
		/// </summary>
		public void Redraw(bool reloadData) {
			if(reloadData)
				RefreshData();
			else
				ApplyTheme();
		}
		/// <summary>
		/// Groups are never collapsed here, so all of them are always expanded.
		/// </summary>
		public void ExpandAllGroups() {
		}

		/// <summary>
		/// The platform calls this when the grid's native view is attached; Dispose, on detach, undoes
		/// it.
		/// </summary>
		public void LoadInVisualTree() {
			IsLoadedInVisualTree = true;
			var visualTree = GetService<IVisualTreeService>();
			if(visualTree != null) {
				visualTree.NativeHierarchyChanged -= OnNativeHierarchyChanged;
				visualTree.NativeHierarchyChanged += OnNativeHierarchyChanged;
			}
			AttachSource();
			RefreshData();
		}
		public void Dispose() {
			DetachRowGestures();
			var visualTree = GetService<IVisualTreeService>();
			if(visualTree != null)
				visualTree.NativeHierarchyChanged -= OnNativeHierarchyChanged;
			DetachSource();
		}
		void IAndroidThemeChanger.RefreshTheme() {
			ApplyTheme();
		}
		void IThemeChangingHandler.OnThemeChanged() {
			ApplyTheme();
		}
		/// <summary>
		/// The platform's gesture service reports taps on the data rows here, and so does a plain tap
		/// recognizer on each row when there is no such service.
		/// </summary>
		bool IGestureRecognizerDelegate.GestureRecognized(Gesture gesture, GestureData data) {
			var row = data.View as RowContainer;
			if(gesture != Gesture.SingleTap || row == null || row.RowHandle < 0 || !rows.Contains(row))
				return false;
			SelectedRowHandle = row.RowHandle;
			RowTap?.Invoke(this, new RowTapEventArgs(row.RowHandle));
			return true;
		}

		void OnItemsSourceChanged() {
			DetachSource();
			var source = ItemsSource;
			var factory = GetService<IGridDataSourceFactoryService>();
			dataSource = source == null ? null : factory?.TryCreateDataSource(source);
			if(dataSource == null && source is IEnumerable)
				dataSource = new ListGridDataSource((IEnumerable)source);
			AttachSource();
			RefreshData();
			// The new source's selection (its first row, if any) is reported like any other.
			SelectionChanged?.Invoke(this, new RowEventArgs(SelectedRowHandle));
		}
		void AttachSource() {
			if(dataSource == null) return;
			dataSource.RowCollectionChanged -= OnRowCollectionChanged;
			dataSource.RowCollectionChanged += OnRowCollectionChanged;
		}
		void DetachSource() {
			if(dataSource != null)
				dataSource.RowCollectionChanged -= OnRowCollectionChanged;
		}
		void OnRowCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RefreshData();
		}

		void BuildRows() {
			DetachRowGestures();
			rows.Clear();
			rowsPanel.Children.Clear();
			var columns = Columns.Count == 0 && AutoGenerateColumnsMode != AutoGenerateColumnsMode.None
				? (dataSource as IGridColumnsProvider)?.GenerateColumns() ?? new List<GridColumn>()
				: Columns.ToList();
			var shown = columns.Where(column => !column.IsGrouped).ToList();
			var groupColumn = columns.FirstOrDefault(column => column.IsGrouped);
			header.Children.Clear();
			header.ColumnDefinitions.Clear();
			SetColumns(header, shown);
			for(int i = 0; i < shown.Count; i++)
				header.Children.Add(new LabelControl { LabelText = shown[i].Caption ?? shown[i].FieldName, HorizontalTextAlignment = shown[i].CellAlignment, VerticalTextAlignment = TextAlignment.Center }, i, 0);
			double rowHeight = MinRowHeight > 0 ? MinRowHeight : DefaultRowHeight();
			int groupCount = dataSource == null ? 0 : dataSource.GroupCount;
			if(groupCount == 0) {
				for(int rowHandle = 0; rowHandle < RowCount; rowHandle++)
					AddDataRow(rowHandle, shown, rowHeight);
			}
			for(int i = 0; i < groupCount; i++) {
				IGroupInfo group = dataSource.GetGroup(i);
				if(ShowGroupHeader)
					AddGroupRow(groupColumn, group.GroupValue, shown.Count);
				for(int rowHandle = group.FirstRowHandle; rowHandle < group.FirstRowHandle + group.RowCount; rowHandle++)
					AddDataRow(rowHandle, shown, rowHeight);
			}
			ApplyTheme();
			AttachRowGestures();
		}
		static void SetColumns(RowContainer row, List<GridColumn> shown) {
			foreach(var column in shown)
				row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(column.Width, GridUnitType.Star) });
		}
		void AddGroupRow(GridColumn groupColumn, object value, int columnCount) {
			var row = new RowContainer(-1);
			row.Children.Add(new LabelControl { LabelText = (groupColumn.Caption ?? groupColumn.FieldName) + ": " + FormatValue(groupColumn, value), VerticalTextAlignment = TextAlignment.Center }, 0, 0);
			if(columnCount > 1)
				SetColumnSpan(row.Children[0], columnCount);
			rows.Add(row);
			rowsPanel.Children.Add(row);
		}
		void AddDataRow(int rowHandle, List<GridColumn> shown, double rowHeight) {
			var row = new RowContainer(rowHandle) { HeightRequest = rowHeight };
			if(RowStyle != null)
				row.VerticalOptions = RowStyle.VerticalOptions;
			SetColumns(row, shown);
			for(int i = 0; i < shown.Count; i++) {
				View cell = shown[i].CreateCellView();
				row.Cells.Add(new KeyValuePair<GridColumn, View>(shown[i], cell));
				row.Children.Add(cell, i, 0);
			}
			if(NativeGestures == null) {
				var tap = new TapGestureRecognizer();
				tap.Tapped += (sender, e) => ((IGestureRecognizerDelegate)this).GestureRecognized(Gesture.SingleTap, new TapGestureData(row, Point.Zero));
				row.GestureRecognizers.Add(tap);
			}
			rows.Add(row);
			rowsPanel.Children.Add(row);
		}
		/// <summary>
		/// About a third of an inch, as the platform's screen and display services give it.
		/// </summary>
		double DefaultRowHeight() {
			var environment = GetService<IEnvironmentService>();
			var display = GetService<IDisplayService>();
			return environment != null && display != null ? display.ConvertToNativeSize(environment.ScreenDpi * 3 / 10) : 48;
		}
		string FormatValue(GridColumn column, object value) {
			if(value == null) return string.Empty;
			CultureInfo culture = GetService<IGlobalizationService>()?.CurrentCulture ?? CultureInfo.CurrentCulture;
			return string.Format(culture, string.IsNullOrEmpty(column.DisplayFormat) ? "{0}" : column.DisplayFormat, value);
		}

		/// <summary>
		/// Paints the grid with the current theme and every data cell with its value, raising
		/// CustomizeCell for each.
		/// </summary>
		void ApplyTheme() {
			GridTheme theme = ThemeManager.Theme;
			scrollView.BackgroundColor = theme.GridControlCustomizer.BackgroundColor;
			header.BackgroundColor = theme.HeaderCustomizer.BackgroundColor;
			foreach(var row in rows.Where(row => row.RowHandle < 0).Append(header)) {
				if(row != header)
					row.BackgroundColor = theme.HeaderCustomizer.BackgroundColor;
				foreach(var label in row.Children.OfType<Label>()) {
					theme.HeaderCustomizer.Font.ApplyTo(label);
					label.TextColor = theme.HeaderCustomizer.Font.Color;
				}
			}
			int selectedRowHandle = SelectedRowHandle;
			foreach(var row in rows.Where(row => row.RowHandle >= 0)) {
				IRowData rowData = GetRow(row.RowHandle);
				foreach(var cell in row.Cells)
					PaintCell(theme.CellCustomizer, row.RowHandle, rowData, cell.Key, cell.Value, row.RowHandle == selectedRowHandle);
			}
			IsThemeChanged = true;
		}
		void PaintCell(CellCustomizer theme, int rowHandle, IRowData rowData, GridColumn column, View cell, bool isSelected) {
			object value = rowData?.GetFieldValue(column.FieldName);
			string displayText = FormatValue(column, value);
			column.ShowValue(cell, value, displayText, rowData?.DataObject);
			var e = new CustomizeCellEventArgs(rowHandle, displayText, isSelected) {
				BackgroundColor = isSelected ? theme.SelectionColor : Color.Transparent,
				ForeColor = isSelected ? theme.SelectionFontColor : theme.Font.Color
			};
			Color background = e.BackgroundColor;
			Color foreground = e.ForeColor;
			CustomizeCell?.Invoke(e);
			if(e.Handled) {
				background = e.BackgroundColor;
				foreground = e.ForeColor;
			}
			cell.BackgroundColor = background;
			var label = cell as Label;
			if(label != null) {
				theme.Font.ApplyTo(label);
				label.TextColor = foreground;
			}
		}

		IGestureRecognizerService NativeGestures {
			get { return GridControlHelper.PlatformInitialized && GridControlHelper.RendererLoaded ? GetService<IGestureRecognizerService>() : null; }
		}
		/// <summary>
		/// Data rows go to the platform's gesture service once the native tree holds their views, so
		/// that the service can attach to them at once.
		/// </summary>
		void AttachRowGestures() {
			var gestures = NativeGestures;
			if(gestures == null) return;
			var visualTree = GetService<IVisualTreeService>();
			foreach(var row in rows) {
				if(row.RowHandle < 0 || gestureRows.Contains(row)) continue;
				if(visualTree != null && visualTree.FindNativeContent<object>(row) == null) continue;
				gestures.Register(row, this, Gesture.SingleTap);
				gestureRows.Add(row);
			}
		}
		void DetachRowGestures() {
			var gestures = NativeGestures;
			foreach(var row in gestureRows)
				gestures?.Unregister(row, this);
			gestureRows.Clear();
		}
		void OnNativeHierarchyChanged(object sender, EventArgs e) {
			AttachRowGestures();
		}
	}
}
