/*
 * Registers the Android implementations of the library's platform services in the global service
 * container, then marks the grid platform as initialized. After one call completes, later calls do
 * nothing. The flag is set only after every service has been added, so an exception during
 * registration leaves it false. The visual tree service is created first because the gesture
 * recognizer's constructor needs it.
 */
using DevExpress.Mobile.Core;
using DevExpress.Mobile.Core.Internal;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Android;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.DataGrid.Services;

namespace DevExpress.Mobile {
	public static class Forms {
		static bool isInitialized;
		public static void Init() {
			if (!isInitialized) {
				IServiceContainer serviceContainer = GlobalServices.Instance;
				// One visual tree helper serves both services, since a native view group holds only one
				// hierarchy listener.
				DroidVisualTreeService visualTreeService = new DroidVisualTreeService(new DroidRootViewAccess());
				serviceContainer.AddService<IParallelService>(new DroidParallelService());
				serviceContainer.AddService<IThreadFactoryService>(new DroidThreadFactoryService());
				serviceContainer.AddService<IConsoleService>(new DroidConsoleService());
				serviceContainer.AddService<IEnvironmentService>(new DroidEnvironmentService());
				serviceContainer.AddService<IGestureRecognizerService>(new DroidGestureRecognizerService(visualTreeService));
				serviceContainer.AddService<IVisualTreeService>(visualTreeService);
				serviceContainer.AddService<IGridDataSourceFactoryService>(new DroidGridDataSourceFactoryService());
				serviceContainer.AddService<IGlobalizationService>(new DroidGlobalizationService());
				serviceContainer.AddService<IDisplayService>(new DroidDisplayService());
				serviceContainer.AddService<IFileStorageService>(new DroidFileStorageService());
				serviceContainer.AddService<IShellService>(new DroidShellService()); 
				serviceContainer.AddService<IPathService>(new DroidPathService());
				isInitialized = true;
				GridControlHelper.SetPlatformInitialized(true);
			}
		}
	}
}
