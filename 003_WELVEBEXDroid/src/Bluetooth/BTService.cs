/*
 * Reports whether Bluetooth is usable and opens the system Bluetooth settings screen so the user
 * can switch it on.
 */
using System;
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.Provider;
using Settings = Android.Provider.Settings;
using Uri = Android.Net.Uri;
using WELVEBEX.Droid;
using Android.Bluetooth;

namespace WELVEBEX.Droid.Bluetooth{
	class BTService:ISettingsService
	{
		public bool IsBTEnabled()
		{
			BluetoothAdapter mBluetoothAdapter = BluetoothAdapter.DefaultAdapter;

			// A device without Bluetooth hardware has a null default adapter, which counts as
			// disabled here.
			return mBluetoothAdapter != null && mBluetoothAdapter.IsEnabled;
		}

		public void OpenSettings()
		{
			var settingsIntent = new Intent(Settings.ActionBluetoothSettings);
			Forms.Context.StartActivity(settingsIntent);
		}
	}
}
