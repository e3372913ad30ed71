/*
 * Contract for reading a device identifier string and for registering or unregistering the device.
 */
namespace SmartTenancy.Interfaces
{
	public interface IGetMessages
	{
		string GetDeviceIdString();

		void RegisterDevice();

		void UnRegisterDevice();
	}
}
