/*
 * Writes resized photo bytes into the app's private files folder and returns the saved path, the
 * size in KB rounded to two places and the current local time. Deletion only touches files under
 * that same folder, and the other members check file existence and the read-storage permission, or
 * open this app's page in the system settings.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Provider;
using Android.Support.V4.Content;
using Plugin.CurrentActivity;
using WELVEBEX.Model;
using WELVEBEX.Services.Interfaces;
using Uri = Android.Net.Uri;

namespace WELVEBEX.Droid.Services
{
	/// <summary>
	/// Crimp photos as files in the app's files folder; sizes are in KB. Only the app's own files can
	/// be deleted.
	/// </summary>
	class PicturePicker : IPicturePicker
	{
		static string FilesDir
		{
			get { return Application.Context.FilesDir.AbsolutePath; }
		}

		public async Task<CrimpPictureData> SavePhoto(string pathToFile, byte[] resized, string imageName)
		{
			string path = Path.Combine(FilesDir, imageName);
			await File.WriteAllBytesAsync(path, resized);
			// Example: 3,584 bytes gives 3584 / 1024.0 = 3.5 KB, and 1,000 bytes gives 0.9765625,
			// which rounds to 0.98.
			return new CrimpPictureData { PictureFilePath = path, PictureFileSize = Math.Round(resized.Length / 1024.0, 2), PictureCreateDate = DateTime.Now };
		}

		public void TryToDeletePhoto(string pathToFile)
		{
			// Both sides go through GetFullPath first, which resolves relative parts and ..
			// segments. The appended separator stops a sibling folder that shares the prefix, such
			// as files2 next to files, from matching.
			if (Path.GetFullPath(pathToFile).StartsWith(Path.GetFullPath(FilesDir) + Path.DirectorySeparatorChar))
				File.Delete(pathToFile);
		}

		public bool FileExists(string filePath)
		{
			return File.Exists(filePath);
		}

		public bool IsPermissionGranted()
		{
			return ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.ReadExternalStorage) == (int)Permission.Granted;
		}

		public void OpenAppSettings()
		{
			CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Settings.ActionApplicationDetailsSettings, Uri.Parse("package:com.welvebex.droid")));
		}
	}
}
