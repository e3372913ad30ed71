// Stand-in for Mono.Android's Android.Bluetooth.BluetoothAdapter: the device's Bluetooth radio, switched on unless
// BLUETOOTH_OFF is 1.
using System;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled
        {
            get { return Environment.GetEnvironmentVariable("BLUETOOTH_OFF") != "1"; }
        }
    }
}
