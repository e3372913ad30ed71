using System.IO;
using Android.App;
using SQLite.Net.Async;
using WELVEBEX.IO.Sqlite;

namespace WELVEBEX.Droid.IO
{
	/// <summary>
	/// The local database: one SQLite file in the app's files folder.
	/// </summary>
	class SqliteConnection : ISqliteConnection
	{
		const string FileName = "WELVEBEX.db3";

		string DatabasePath
		{
			get { return Path.Combine(Application.Context.FilesDir.AbsolutePath, FileName); }
		}

		public SQLiteAsyncConnection GetConnection()
		{
			return new SQLiteAsyncConnection(DatabasePath);
		}

		public void DropDatabase()
		{
			// Every connection to the file shares one open handle, which closing any of them closes.
			GetConnection().CloseAsync().Wait();
			// A journal left beside the file would be rolled into the next database of that name.
			foreach (var suffix in new[] { "", "-journal", "-wal", "-shm" })
				File.Delete(DatabasePath + suffix);
		}
	}
}
