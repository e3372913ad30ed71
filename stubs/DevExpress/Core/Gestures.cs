// Part of the replacement for the grid library's core: gestures as the platform's gesture
// recognizer service reports them to the views registered with it.
using System;
using GestureState = DevExpress.Mobile.DataGrid.GestureState;
using Xamarin.Forms;

namespace DevExpress.Mobile.Core {
	[Flags]
	public enum Gesture { None = 0, SingleTap = 1, DoubleTap = 2, LongTap = 4, SwipeLeft = 8, SwipeRight = 16, Scale = 32, Drag = 64 }
	/// <summary>
	/// View is the registered view the gesture happened on.
	/// </summary>
	public abstract class GestureData {
		protected GestureData(View view) {
			View = view;
		}
		public View View { get; }
	}
	public class TapGestureData : GestureData {
		public TapGestureData(View view, Point location) : base(view) {
			Location = location;
		}
		public Point Location { get; }
	}
	public class SwipeGestureData : GestureData {
		public SwipeGestureData(View view) : base(view) {
		}
		public Point Location1 { get; set; }
		public Point Location2 { get; set; }
		public float VelocityX { get; set; }
		public float VelocityY { get; set; }
	}
	public class ScaleGestureData : GestureData {
		public ScaleGestureData(View view, GestureState state) : base(view) {
			State = state;
		}
		public GestureState State { get; }
		public Point CurrentSpan { get; set; }
		public Point PreviousSpan { get; set; }
		public Point Center { get; set; }
	}
	public class DragGestureData : GestureData {
		public DragGestureData(View view, Point location, float distance, GestureState state) : base(view) {
			Location = location;
			Distance = distance;
			State = state;
		}
		public Point Location { get; }
		public float Distance { get; }
		public GestureState State { get; }
	}
	public interface IGestureRecognizerDelegate {
		/// <summary>
		/// True when the gesture was handled.
		/// </summary>
		bool GestureRecognized(Gesture gesture, GestureData data);
	}
	public interface IGestureRecognizerService {
		void Register(View view, IGestureRecognizerDelegate callbackDelegate, Gesture gestures);
		void RegisterTop(View view, IGestureRecognizerDelegate callbackDelegate, Gesture gestures);
		void Unregister(View view, IGestureRecognizerDelegate callbackDelegate);
		void Unregister(View view);
		void UnregisterAll();
	}
}
namespace DevExpress.Mobile.DataGrid {
	// Here and not in DevExpress.Mobile.Core: the platform's gesture code imports both that namespace
	// and Xamarin.Forms, which has a GestureState of its own.
	public enum GestureState { Began, Changed, Ended, DragBegin, DragMove, DragEnd }
}
