// Part of the replacement for the grid library's core: the rows behind a grid. A platform factory
// (IGridDataSourceFactoryService) may supply the source; otherwise a list source reads ItemsSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using DevExpress.Mobile.DataGrid.Internal;

namespace DevExpress.Mobile.DataGrid {
	public interface IRowData {
		object DataObject { get; }
		int RowHandle { get; }
		object GetFieldValue(string fieldName);
	}
}
namespace DevExpress.Mobile.DataGrid.Internal {
	public interface IEditableRowData : IRowData {
	}
	/// <summary>
	/// A group of rows with the same value of the grouped column; its rows have consecutive handles.
	/// </summary>
	public interface IGroupInfo {
		object GroupValue { get; }
		int FirstRowHandle { get; }
		int RowCount { get; }
	}
	public interface IGridColumnsProvider {
		IList<GridColumn> GenerateColumns();
	}
	/// <summary>
	/// Rows by handle, 0..RowCount-1 in display order; groups, if the source groups.
	/// </summary>
	public interface IGridDataSource {
		int RowCount { get; }
		IRowData GetRow(int rowHandle, IRowData reuseRow);
		int SelectedRow { get; set; }
		int GroupCount { get; }
		IGroupInfo GetGroup(int groupHandle);
		event NotifyCollectionChangedEventHandler RowCollectionChanged;
		event NotifyCollectionChangedEventHandler GroupCollectionChanged;
	}
}
namespace DevExpress.Mobile.DataGrid.Definitions {
	/// <summary>
	/// Reads the items of an enumerable; fields are the items' public properties. Reload takes the
	/// items again and, given a field, groups them by its value: groups in ascending value order,
	/// items within a group in source order.
	/// </summary>
	class ListGridDataSource : IGridDataSource, IGridColumnsProvider {
		readonly IEnumerable source;
		List<object> rows = new List<object>();
		readonly List<IGroupInfo> groups = new List<IGroupInfo>();
		// A new source starts with its first row selected.
		int selectedRow;

		public ListGridDataSource(IEnumerable source) {
			this.source = source;
		}
		public void Reload(string groupFieldName) {
			var items = source.Cast<object>().ToList();
			groups.Clear();
			if(groupFieldName == null) {
				rows = items;
				return;
			}
			rows = new List<object>();
			foreach(var group in items.GroupBy(item => GetValue(item, groupFieldName)).OrderBy(group => group.Key, Comparer<object>.Default)) {
				groups.Add(new GroupInfo { GroupValue = group.Key, FirstRowHandle = rows.Count, RowCount = group.Count() });
				rows.AddRange(group);
			}
		}
		public int RowCount { get { return rows.Count; } }
		public IRowData GetRow(int rowHandle, IRowData reuseRow) {
			if(rowHandle < 0 || rowHandle >= rows.Count) return null;
			return new RowData { RowHandle = rowHandle, DataObject = rows[rowHandle] };
		}
		/// <summary>
		/// Kept in range as rows come and go: -1 when there is no row, else at most the last handle.
		/// </summary>
		public int SelectedRow {
			get { return rows.Count == 0 || selectedRow < 0 ? -1 : Math.Min(selectedRow, rows.Count - 1); }
			set { selectedRow = value; }
		}
		public int GroupCount { get { return groups.Count; } }
		public IGroupInfo GetGroup(int groupHandle) {
			return groups[groupHandle];
		}
		// Changes of the source's items come straight from the source.
		public event NotifyCollectionChangedEventHandler RowCollectionChanged {
			add { var notifier = source as INotifyCollectionChanged; if(notifier != null) notifier.CollectionChanged += value; }
			remove { var notifier = source as INotifyCollectionChanged; if(notifier != null) notifier.CollectionChanged -= value; }
		}
		// Groups change only with the rows.
		public event NotifyCollectionChangedEventHandler GroupCollectionChanged { add { } remove { } }

		public IList<GridColumn> GenerateColumns() {
			var generic = source.GetType().GetInterfaces().FirstOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			Type itemType = generic != null ? generic.GetGenericArguments()[0] : source.Cast<object>().FirstOrDefault()?.GetType();
			if(itemType == null) return new List<GridColumn>();
			return itemType.GetRuntimeProperties().Where(property => property.GetMethod != null && property.GetMethod.IsPublic && !property.GetMethod.IsStatic)
				.Select(property => GridColumnAutoGenerator.TryCreateColumnByValueType(property.PropertyType, property.Name))
				.Where(column => column != null).ToList();
		}
		static object GetValue(object item, string fieldName) {
			return item?.GetType().GetRuntimeProperty(fieldName)?.GetValue(item);
		}
		class RowData : IRowData {
			public object DataObject { get; set; }
			public int RowHandle { get; set; }
			public object GetFieldValue(string fieldName) {
				return GetValue(DataObject, fieldName);
			}
		}
		class GroupInfo : IGroupInfo {
			public object GroupValue { get; set; }
			public int FirstRowHandle { get; set; }
			public int RowCount { get; set; }
		}
	}
}
