/*
 * Opens file streams for the storage service by casting the library's own mode, access and share
 * enums to their System.IO counterparts and building a FileStream from them.
 */
using DevExpress.Mobile.Core;

using System.IO;

namespace DevExpress.Mobile.Core.Internal {
	public class DroidFileStorageService : IFileStorageService {
		public DroidFileStorageService() {
		}
		#region IFileStorageService implementation
		public Stream CreateFileStream(string path, IO.FileMode mode, IO.FileAccess access, IO.FileShare share) {
			// The casts keep the underlying numbers, so each IO member must have the same value as
			// the System.IO member it stands for.
			return new FileStream(path, (global::System.IO.FileMode)mode, (global::System.IO.FileAccess)access, (global::System.IO.FileShare)share);
		}
		#endregion
	}
}
