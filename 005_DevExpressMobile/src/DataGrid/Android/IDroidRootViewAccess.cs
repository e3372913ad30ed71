namespace DevExpress.Mobile.DataGrid.Android {
	/// <summary>
	/// Gives the native root view, from which views outside a registered grid are searched.
	/// </summary>
	public interface IDroidRootViewAccess {
		global::Android.Views.View RootView { get; }
	}
}
