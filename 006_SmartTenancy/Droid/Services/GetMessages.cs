using Firebase.Iid;
using SmartTenancy.Droid.Services;
using SmartTenancy.Helpers;
using SmartTenancy.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(GetMessages))]
namespace SmartTenancy.Droid.Services
{
    /// <summary>
    /// Registers this install with the CMGR service for push messages: the device id is the push
    /// service's id of the install, the registration its token.
    /// </summary>
    public class GetMessages : IGetMessages
    {
        const string Provider = "GCM";

        public string GetDeviceIdString()
        {
            return FirebaseInstanceId.Instance.Id;
        }

        public void RegisterDevice()
        {
            ServiceHelper.RegisterDevice(SmartTenancy.Configuration.Settings.ParticipantId, FirebaseInstanceId.Instance.Token, GetDeviceIdString(), Provider);
        }

        public void UnRegisterDevice()
        {
            ServiceHelper.UnRegisterDevice(SmartTenancy.Configuration.Settings.ParticipantId, FirebaseInstanceId.Instance.Token, GetDeviceIdString(), Provider);
        }
    }
}
