/*
 * Navigation page whose constructors, with or without a root page, both set a dark grey bar with
 * white text.
 */
using Xamarin.Forms;

namespace WELVEBEX
{
	public class WELVEBEXNavigationPage : NavigationPage
	{
		public WELVEBEXNavigationPage () : base()
		{
			InitializePage ();
		}

		public WELVEBEXNavigationPage(Page root) : base(root)
		{
			InitializePage ();
		}

		/// <summary>
		/// Both constructors call this after the base constructor has run.
		/// </summary>
		void InitializePage(){
			BarBackgroundColor = Color.FromHex("#262626");
			BarTextColor = Color.White;
		}
	}
}
