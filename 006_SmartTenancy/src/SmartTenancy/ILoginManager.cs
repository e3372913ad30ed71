/*
 * Contract for showing the main page, with a flag that defaults to false when omitted, and for
 * logging out.
 */
namespace SmartTenancy
{
	public interface ILoginManager
	{
		void ShowMainPage(bool showmain = false);
		void Logout();
	}
}
