// Stand-in for Mono.Android's Android.OS.PowerManager (Context.GetSystemService(Context.PowerService)): the device's
// power saving mode, on when POWER_SAVE_MODE is 1.
using System;

namespace Android.OS
{
    public sealed class PowerManager : Java.Lang.Object
    {
        public bool IsPowerSaveMode
        {
            get { return Environment.GetEnvironmentVariable("POWER_SAVE_MODE") == "1"; }
        }
    }
}
