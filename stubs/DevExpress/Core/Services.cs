// Part of the replacement for the grid library's core: the platform service interfaces that the
// platform layer (005) implements and registers in GlobalServices.
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace DevExpress.Mobile.Core {
	public interface IParallelService {
		void Invoke(params Action[] actions);
		void ForEach<TLocal>(int fromInclusive, int toExclusive, int rangeSize, Func<TLocal> init, Func<Tuple<int, int>, TLocal, TLocal> partial, Action<TLocal> final);
	}
	public interface IThread {
		void Start();
		void Join();
	}
	public interface IThreadFactoryService {
		IThread CreateThread(Action action);
		int GetCurrentThreadId();
		void Sleep(int milliseconds);
	}
	public interface IConsoleService {
		void Print(string format, params object[] args);
	}
	public interface IEnvironmentService {
		string OperatingSystemName { get; }
		int ScreenDpi { get; }
	}
	public interface IGlobalizationService {
		CultureInfo CurrentCulture { get; }
		CultureInfo CurrentUICulture { get; }
		CultureInfo CurrentOSCulture { get; }
	}
	public interface IFileStorageService {
		Stream CreateFileStream(string path, IO.FileMode mode, IO.FileAccess access, IO.FileShare share);
	}
	public interface IShellService {
		bool OpenFile(string path, View view);
	}
	/// <summary>
	/// Registered by the platform; nothing asks it for anything yet.
	/// </summary>
	public interface IPathService {
	}
	public interface IVisualTreeService {
		T FindNativeContent<T>(View view) where T : class;
		T GetNativeContent<T>(View view) where T : class;
		void RegisterNativeContent(View view, object nativeContent);
		void UnregisterNativeContent(View view);
		event EventHandler NativeHierarchyChanged;
	}
}
namespace DevExpress.Mobile.Core.IO {
	// The numbers are System.IO's: the platform casts these to the System.IO enums.
	public enum FileMode { CreateNew = 1, Create = 2, Open = 3, OpenOrCreate = 4, Truncate = 5, Append = 6 }
	[Flags]
	public enum FileAccess { Read = 1, Write = 2, ReadWrite = 3 }
	[Flags]
	public enum FileShare { None = 0, Read = 1, Write = 2, ReadWrite = 3, Delete = 4 }
}
namespace DevExpress.Mobile.DataGrid {
	public interface IDisplayService {
		/// <summary>
		/// Turns a size in device pixels into the platform's units.
		/// </summary>
		int ConvertToNativeSize(int value);
	}
}
namespace DevExpress.Mobile.DataGrid.Services {
	using DevExpress.Mobile.DataGrid.Internal;
	public interface IGridDataSourceFactoryService {
		/// <summary>
		/// Null when the factory does not handle that kind of source.
		/// </summary>
		IGridDataSource TryCreateDataSource(object obj);
	}
}
