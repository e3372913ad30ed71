/*
 * Opens the file at a path by starting a view intent through the Forms context, and returns false
 * when no activity can handle it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Graphics;
using Java.IO;

namespace DevExpress.Mobile.Core.Internal {
	public class DroidShellService : IShellService {
		public DroidShellService() {
		}
		public bool OpenFile(string path, Xamarin.Forms.View view) {
			File file = new File(path);
			Intent intent = new Intent(Intent.ActionView);
			global::Android.Net.Uri uri = global::Android.Net.Uri.FromFile(file);
			// The MIME type is fixed, so every path is offered to apps registered for that
			// spreadsheet type, whatever its extension.
			intent = intent.SetDataAndType(uri, "application/vnd.ms-excel");
			try {
				Xamarin.Forms.Forms.Context.StartActivity(intent);
				return true;
			}
			catch(ActivityNotFoundException) {
				// Only a missing handler is caught. Other exceptions from StartActivity propagate.
				return false;
			}
		}
	}
}
