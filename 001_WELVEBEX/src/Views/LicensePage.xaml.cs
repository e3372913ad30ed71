/*
 * A Xamarin.Forms page that creates a view model from the passed document file type and makes it
 * the data source for its XAML bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using WELVEBEX.Data;
using WELVEBEX.ViewModel;

namespace WELVEBEX.Views
{
	public partial class LicensePage : ContentPage
	{
		#region Binding_without_BTIL
		public WELVEBEX.ViewModel.LicensePageViewModel _viewModel {
			get;
			set;
		}
		#endregion

		public LicensePage (WELVEBEX.Data.DocumentFileType documentFileType)
		{
			InitializeComponent ();

			#region Binding_without_BTIL
			_viewModel = new WELVEBEX.ViewModel.LicensePageViewModel (
				documentFileType);
			// Assigned after InitializeComponent, once the XAML elements exist, so their bindings
			// resolve against this view model.
			BindingContext = _viewModel;
			#endregion
				
		}	


	}
}
