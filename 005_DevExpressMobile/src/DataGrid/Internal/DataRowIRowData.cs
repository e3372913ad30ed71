/*
 * Wraps a DataRow as grid row data, reading and writing fields by column name. DBNull reads as
 * null, or as default(T) in the generic read. A non-null value is cast to T, so a mismatched type
 * throws InvalidCastException.
 */
using DevExpress.Mobile.DataGrid.Internal;
using System;
using System.Data;

namespace DevExpress.Mobile.DataGrid.Internal {
	public class DataRowIRowData : IRowData, IEditableRowData {
		public DataRowIRowData() {
		}
		public DataRow DataRow { get; set; }
		#region IRowData implementation
		public object DataObject { get { return DataRow; } }
		public int RowHandle { get; set; }
		public object GetFieldValue(string fieldName) {
			object value = DataRow[fieldName];
			if(Object.Equals(value, DBNull.Value))
				return null;
			return value;
		}
		public T GetFieldValueGeneric<T>(string fieldName) {
			object value = DataRow[fieldName];
			if(Object.Equals(value, DBNull.Value))
				return default(T);
			return (T)value;
		}
		#endregion IRowData implementation
		#region IEditableRowData implementation
		public void SetFieldValue(string fieldName, object value) {
			DataRow[fieldName] = value;
		}
		#endregion IEditableRowData implementation
	}
}
