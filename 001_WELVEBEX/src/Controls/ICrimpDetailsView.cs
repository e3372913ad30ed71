/*
 * Contract for a view that shows one crimp's details, set with SetContext and redrawn with
 * RefreshContent.
 */
using WELVEBEX.ViewModel;

using Xamarin.Forms;

namespace WELVEBEX.Controls
{
	public interface ICrimpDetailsView
	{
		CrimpViewModel ViewModel { get; }

		void SetContext(CrimpViewModel crimp);

		void RefreshContent();

		ContentView View { get; }
	}
}
