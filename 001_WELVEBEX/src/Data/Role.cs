/*
 * User roles with fixed numbers 0 to 5; the installer grid always asks for Installer works.
 */
namespace WELVEBEX.Data
{
	public enum Role
	{
		Undefined = 0,
		Installer = 1,
		Inspector = 2,
		Supervisor = 3,
		Subscriber = 4,
		SystemAdmin = 5
	}
}
