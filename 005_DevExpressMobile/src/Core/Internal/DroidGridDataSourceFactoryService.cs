/*
 * Wraps a DataTable in a grid data source. Any other object yields null.
 */
namespace DevExpress.Mobile.Core.Internal {
	using System.Data;
	using DevExpress.Mobile.DataGrid;
	using DevExpress.Mobile.DataGrid.Internal;
	using DevExpress.Mobile.DataGrid.Services;
	public class DroidGridDataSourceFactoryService : IGridDataSourceFactoryService {
		public DroidGridDataSourceFactoryService() {
		}
		public IGridDataSource TryCreateDataSource(object obj) {
			DataTable dataTable = obj as DataTable;
			// The as cast gives null for both null input and non-DataTable input, so those cases
			// return null instead of throwing.
			if (dataTable == null)
				return null;
			return new DataTableGridDataSource() { DataTable = dataTable };
		}
	}
}
