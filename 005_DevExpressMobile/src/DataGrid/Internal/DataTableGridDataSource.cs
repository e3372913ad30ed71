/*
 * Presents a DataTable to the grid as a flat row source with no filtering, grouping or sorting.
 * Rows are addressed by their index in the table's Rows collection, and columns are generated from
 * the table's DataColumns. Setting DataTable swaps event subscriptions and resets the selection.
 * Row-collection notifications are forwarded to grid subscribers only when the table raises them.
 */
using DevExpress.Mobile.DataGrid.Internal;
using System.Collections.Generic;
using System.Data;

namespace DevExpress.Mobile.DataGrid.Internal {
	using System.Collections;
	using System.Collections.Specialized;

	public class DataTableGridDataSource : IGridDataSource, IGridColumnsProvider {
		DataTable dataTable;
		NotifyCollectionChangedEventHandler onRowCollectionChanged;
		NotifyCollectionChangedEventHandler onGroupCollectionChanged;
		/// <summary>
		/// Raw stored selection; the SelectedRow getter clamps it against the current row count.
		/// </summary>
		int selectedRow = -1;
		public DataTableGridDataSource() {
		}
		public DataTable DataTable {
			get { return dataTable; }
			set {
				// Assigning the same table does nothing, so the selection is not reset.
				if(ReferenceEquals(dataTable, value)) return;
				// Unsubscribing runs against the old table before the field changes, and
				// subscribing then runs against the new one.
				UnsubscribeDataSourceEvents();
				dataTable = value;
				// Selection resets to the first row; with an empty or null table the getter still
				// reports -1.
				SelectedRow = 0;
				SubscribeDataSourceEvents();
			}
		}
		public bool SupportsFiltering {
			get { return false; }
		}
		public bool SupportsGrouping {
			get { return false; }
		}
		public bool SupportsSorting {
			get { return false; }
		}
		public int AddNewRow(IEditableRowData rowData) {
			DataTable.Rows.Add((DataRow)rowData.DataObject);
			// The row is appended, so its handle is the last index; for example, a table with 4
			// rows gets Count 5 and handle 4.
			return DataTable.Rows.Count - 1;
		}
		public IEditableRowData CreateNewRow() {
			return new DataRowIRowData() { DataRow = DataTable.NewRow() };
		}
		public int DeleteRow(int rowHandle) {
			dataTable.Rows.RemoveAt(rowHandle);
			// The returned handle is the removed index, which now refers to the row that followed
			// it, if there is one.
			return rowHandle;
		}
		public IRowData GetRow(int rowHandle, IRowData reuseRow) {
			if(DataTable == null) return null;
			if(rowHandle < 0 || rowHandle >= RowCount) return null;
			// A passed-in DataRowIRowData is reused rather than allocating a new wrapper; any
			// other IRowData type is ignored and a new wrapper is made.
			DataRowIRowData rowData = reuseRow as DataRowIRowData;
			if(rowData == null)
				rowData = new DataRowIRowData();
			rowData.RowHandle = rowHandle;
			rowData.DataRow = DataTable.Rows[rowHandle];
			return rowData;
		}
		public int RowCount {
			get {
				if(DataTable == null) return 0;
				return DataTable.Rows.Count;
			}
		}
		public int SelectedRow {
			get {
				int rowCount = RowCount;
				// With 3 rows, a stored 7 reads as 2 and a stored -5 reads as -1. With no rows,
				// any stored value reads as -1.
				if(rowCount <= 0) return -1;
				if(selectedRow >= rowCount) return rowCount - 1;
				if(selectedRow < 0) return -1;
				return selectedRow;
			}
			set {
				this.selectedRow = value;
			}
		}
		event NotifyCollectionChangedEventHandler IGridDataSource.RowCollectionChanged {
			add { this.onRowCollectionChanged += value; }
			remove { this.onRowCollectionChanged -= value; }
		}
		protected virtual void RaiseRowCollectionChanged(NotifyCollectionChangedEventArgs e) {
			if(this.onRowCollectionChanged != null)
				this.onRowCollectionChanged(this, e);
		}
		event NotifyCollectionChangedEventHandler IGridDataSource.GroupCollectionChanged {
			add { this.onGroupCollectionChanged += value; }
			remove { this.onGroupCollectionChanged -= value; }
		}
		IGroupInfo IGridDataSource.GetGroup(int groupHandle) {
			return null;
		}
		int IGridDataSource.GroupCount {
			get {
				return 0;
			}
		}
		void SubscribeDataSourceEvents() {
			// Only a table that implements INotifyCollectionChanged is subscribed; otherwise no
			// change notifications are forwarded.
			INotifyCollectionChanged dataSource = DataTable as INotifyCollectionChanged;
			if(dataSource != null) {
				dataSource.CollectionChanged += OnDataSourceCollectionChanged;
			}
		}
		void UnsubscribeDataSourceEvents() {
			INotifyCollectionChanged dataSource = DataTable as INotifyCollectionChanged;
			if(dataSource != null) {
				dataSource.CollectionChanged -= OnDataSourceCollectionChanged;
			}
		}
		private void OnDataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RaiseRowCollectionChanged(e);
		}
		#region IGridColumnsProvider implementation
		public IList<GridColumn> GenerateColumns() {
			List<GridColumn> res = new List<GridColumn>();
			if(DataTable == null) return res;
			DataColumnCollection dcc = DataTable.Columns;
			int count = dcc.Count;
			for(int i = 0; i < count; i++) {
				GridColumn col = TryCreateColumn(dcc[i]);
				if(col != null)
					res.Add(col);
			}
			return res;
		}
		GridColumn TryCreateColumn(DataColumn dataColumn) {
			// A DataColumn whose type the auto-generator does not map yields null and is skipped
			// by GenerateColumns. Any other column takes the DataColumn's caption and read-only
			// flag.
			GridColumn column = GridColumnAutoGenerator.TryCreateColumnByValueType(dataColumn.DataType, dataColumn.ColumnName);
			if(column == null) return null;
			column.Caption = dataColumn.Caption;
			column.IsReadOnly = dataColumn.ReadOnly;
			return column;
		}
		#endregion IGridColumnsProvider implementation
	}
}
