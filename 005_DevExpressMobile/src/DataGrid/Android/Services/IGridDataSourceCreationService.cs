/*
 * Declares an internal class that has only an empty constructor.
 */
using DevExpress.Mobile.Core;

namespace DevExpress.Mobile.DataGrid.Android.Services {
	class IGridDataSourceCreationService {
		public IGridDataSourceCreationService() {
		}
	}
}
