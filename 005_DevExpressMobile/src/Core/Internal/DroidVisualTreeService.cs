/*
 * Adapts a VisualTreeHelper to the visual tree service. Forms views are mapped to native Android
 * views by searching under their registered grid or under the root view, and child additions and
 * removals in tracked native groups are passed on through the NativeHierarchyChanged event. The
 * helper is exposed internally so the gesture recognizer can use the same instance and receive the
 * same hierarchy notifications.
 */
using System;
using Xamarin.Forms; 
using Xamarin.Forms.Platform.Android; 
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Android;

namespace DevExpress.Mobile.Core.Internal {
	public class DroidVisualTreeService : IVisualTreeService {
		readonly VisualTreeHelper visualTreeHelper;
		EventHandler onNativeHierarchyChanged;
		public DroidVisualTreeService(IDroidRootViewAccess rootViewAccess) {
			// The helper calls OnHierarchyChanged whenever a child is added to or removed from any
			// view group it listens on.
			visualTreeHelper = new VisualTreeHelper(rootViewAccess, OnHierarchyChanged);
		}
		internal VisualTreeHelper VisualTreeHelper { get { return visualTreeHelper; } }
		/// <summary>
		/// Both lookups return null when no native view matches or when the match is not a T.
		/// </summary>
		public T FindNativeContent<T>(View view) where T : class {
			return visualTreeHelper.FindViewByModel(view) as T;
		}
		public T GetNativeContent<T>(View view) where T : class {
			return visualTreeHelper.FindViewByModel(view) as T;
		}
		public event EventHandler NativeHierarchyChanged {
			add { onNativeHierarchyChanged += value; }
			remove { onNativeHierarchyChanged -= value; }
		}
		protected virtual void RaiseNativeHierarchyChanged() {
			if(onNativeHierarchyChanged != null)
				onNativeHierarchyChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Only GridControl views are recorded. Other views are ignored, and a native object that
		/// is not a ViewGroup is stored as null.
		/// </summary>
		public void RegisterNativeContent(View view, object nativeContent) {
			var grid = view as GridControl;
			if(grid == null)
				return;
			var viewGroup = nativeContent as global::Android.Views.ViewGroup;
			visualTreeHelper.RegisterGridControl(grid, viewGroup);
		}
		public void UnregisterNativeContent(View view) {
			var grid = view as GridControl;
			if(grid == null)
				return;
			visualTreeHelper.UnregisterGridControl(grid);
		}
		void OnHierarchyChanged() {
			RaiseNativeHierarchyChanged();
		}
	}
}
