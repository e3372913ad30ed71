using System.Threading.Tasks;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.Utils
{
    /// <summary>
    /// Alerts shown over the main page, always on the main thread. An error alert is also logged
    /// unless the caller says the message is only informational.
    /// </summary>
    public static class MessageCenter
    {
        public static Task DispayError(string message, string title = null, bool logError = true)
        {
            if (logError)
            {
                Logger.LogError("MessageCenter", "DispayError", Device.RuntimePlatform, message);
            }

            return Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayAlert(title ?? CrossLocalization.Current["errorTitle"], message, "OK"));
        }

        public static Task<bool> DisplayQuestion(string message, string title)
        {
            return Device.InvokeOnMainThreadAsync(() =>
                Application.Current.MainPage.DisplayAlert(title, message, "Yes", "No"));
        }
    }
}
