/*
 * Classifies the device from its idiom and the screen width given at construction, and reports the
 * platform as either Android or iOS.
 */
using WELVEBEX.Data;
using Xamarin.Forms;

namespace WELVEBEX.Utils
{
    public class DeviceManager
    {
        static int smallPhoneMaxWidth = 374;


        public int ScreenWidth
        {
            get; private set;
        }


        public int ScreenHeight
        {
            get; private set;
        }


        public DeviceManager(int width, int height)
        {
            this.ScreenWidth = width;
            this.ScreenHeight = height;
        }

        public DeviceType DeviceType
        {
            get
            {
                // The idiom is checked first, so a tablet is reported as Tablet whatever its
                // width.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    return DeviceType.Tablet;
                }

                // A width of 374 or less is SmallPhone, and 375 or more is BigPhone, in whatever
                // units the caller passed.
                if (this.ScreenWidth <= smallPhoneMaxWidth)
                {
                    return DeviceType.SmallPhone;
                }
                else
                {
                    return DeviceType.BigPhone;
                }
            }
        }

        public DevicePlatform DevicePlatform
        {
            get
            {
                // Any platform other than Android reports iOS.
                return Device.OS != TargetPlatform.Android ? DevicePlatform.iOS : DevicePlatform.Android;
            }
        }
    }
}
