/*
 * Passes device registration and unregistration details straight to the matching WebService calls,
 * with the same four arguments in the same order. Neither method hands anything back to its
 * caller.
 */
using System;

using SmartTenancy.Service.CmgrWebService;

namespace SmartTenancy.Helpers
{
    public class ServiceHelper
    {
        public static void RegisterDevice(Guid participantId, string registrationId, string deviceId, string provider)
        {
            WebService.RegisterDeviceAsync(participantId, registrationId, deviceId, provider);
        }

        public static void UnRegisterDevice(Guid participantId, string registrationId, string deviceId, string provider)
        {
            WebService.UnRegisterDeviceAsync(participantId, registrationId, deviceId, provider);
        }

        public static void ShowNotification(string messageid, string title, int id, string message)
        {

        }
    }
}
