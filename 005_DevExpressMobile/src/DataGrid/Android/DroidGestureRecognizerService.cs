/*
 * Routes Android touch input to gesture delegates registered for Forms views. Register and
 * RegisterTop record a link made of a view, a delegate and gesture flags. TryAttachLinks then
 * finds each unattached link's native view through the shared VisualTreeHelper and installs the
 * shared touch listener on it, and every native hierarchy change repeats this, so links whose
 * native views appear later still get attached. Touch events feed the scale detector, the simple
 * detector and the horizontal drag creator. Each recognized gesture goes to the attached links on
 * the last touched native view whose flags include that gesture. Views are held through weak
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Style;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using DevExpress.Mobile.Core;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ScaleGestureDetector = Android.Views.ScaleGestureDetector;
using View = Xamarin.Forms.View;
using Point = Xamarin.Forms.Point;

namespace DevExpress.Mobile.DataGrid.Android {
    public class DroidGestureRecognizerService : IGestureRecognizerService {
        /// <summary>
        /// Equality compares the live view and the callback but not the gesture flags. So
        /// registering the same view and delegate again with other flags is ignored, and Unregister
        /// can match a link while passing 0 as the flags.
        /// </summary>
        struct DelegateLink {
            readonly WeakReference<View> view;
            readonly IGestureRecognizerDelegate callback;
            readonly Gesture gestures;

            /// <summary>
            /// Wraps a null view with a null callback, so its View reads null.
            /// </summary>
            public static DelegateLink Invalid { get { return new DelegateLink(null, null, Gesture.None); } }
            public View View {
                get {
                    View result;
                    if(view != null && view.TryGetTarget(out result))
                        return result;
                    return null;
                }
            }
            public IGestureRecognizerDelegate Callback { get { return callback; } }
            public Gesture Gestures { get { return gestures; } }
            public DelegateLink(View view, IGestureRecognizerDelegate callback, Gesture gestures) {
                this.view = new WeakReference<View>(view);
                this.callback = callback;
                this.gestures = gestures;
            }
            public override bool Equals(object obj) {
                if(obj != null && obj.GetType() == GetType()) {
                    var other = (DelegateLink)obj;
                    return View == other.View && Callback == other.Callback;
                }
                return false;
            }
            public override int GetHashCode() {
                return view.GetHashCode() ^ callback.GetHashCode();
            }
        }
        /// <summary>
        /// Pairs a weakly held native view with the link attached to it. Invalid is the default
        /// value, which is also what List.Find returns for a struct when nothing matches, so
        /// IsValid tells a found attachment from no attachment.
        /// </summary>
        struct AttachedLink {
            readonly WeakReference<global::Android.Views.View> view;
            readonly DelegateLink link;

            public static AttachedLink Invalid { get { return new AttachedLink(); } }
            public global::Android.Views.View View {
                get {
                    global::Android.Views.View result;
                    if(view.TryGetTarget(out result))
                        return result;
                    return null;
                }
            }
            public DelegateLink Link { get { return link; } }
            public bool IsValid { get { return !Equals(Invalid); } }
            public AttachedLink(global::Android.Views.View view, DelegateLink link) {
                this.view = new WeakReference<global::Android.Views.View>(view);
                this.link = link;
            }

            public override bool Equals(object obj) {
                if(obj != null && obj.GetType() == GetType()) {
                    var other = (AttachedLink)obj;
                    // The weak reference fields compare by reference, so two attachments are equal
                    // only when they share one WeakReference object. Every constructed attachment
                    // has a non-null one and the default does not, so a constructed attachment
                    // never equals Invalid.
                    return view == other.view && link.Equals(other.link);
                }
                return false;
            }
            public override int GetHashCode() {
                return view.GetHashCode() ^ link.GetHashCode();
            }
        }

        readonly GestureDetector simpleGestureDetector;
        readonly ScaleGestureDetector scaleGestureDetector;
        readonly CustomSimpleOnGestureListener simpleGestureListener;
        readonly CustomSimpleOnScaleGestureListener scaleGestureListener;

        /// <summary>
        /// All registered links, including those whose native view has not been found yet.
        /// RegisterTop inserts at the front, and TryAttachLinks visits links in this order.
        /// </summary>
        readonly List<DelegateLink> links;
        /// <summary>
        /// Links whose native view was found and given the touch listener. Gestures are dispatched
        /// in this list's order.
        /// </summary>
        readonly List<AttachedLink> attaches;

        /// <summary>
        /// The native view that received the most recent touch. Dispatch, locations and the
        /// pixel-to-point density all depend on it.
        /// </summary>
        global::Android.Views.View lastTouch;
        readonly VisualTreeHelper visualTreeHelper;
        readonly HorizontelDragGestureCreator horizontalDragGestureCreator;

        /// <summary>
        /// SetOnDoubleTapListener sends double taps and confirmed single taps to the same listener.
        /// The hierarchy subscription retries attachment whenever native children are added or
        /// removed.
        /// </summary>
        public DroidGestureRecognizerService(DevExpress.Mobile.Core.Internal.DroidVisualTreeService visualTreeService) {
            links = new List<DelegateLink>();
            attaches = new List<AttachedLink>();
            simpleGestureListener = new CustomSimpleOnGestureListener(this);
            simpleGestureDetector = new GestureDetector(simpleGestureListener);
            simpleGestureDetector.SetOnDoubleTapListener(simpleGestureListener);
            scaleGestureListener = new CustomSimpleOnScaleGestureListener(this);
            scaleGestureDetector = new ScaleGestureDetector(global::Android.App.Application.Context, scaleGestureListener);
            visualTreeHelper = visualTreeService.VisualTreeHelper;
            visualTreeService.NativeHierarchyChanged += (sender, e) => ViewHierarchyChanged();
            horizontalDragGestureCreator = new HorizontelDragGestureCreator(this);
        }
        /// <summary>
        /// A repeated view and delegate pair is ignored whatever its flags. A new link triggers an
        /// immediate attachment attempt.
        /// </summary>
        void IGestureRecognizerService.Register(View view, IGestureRecognizerDelegate callbackDelegate, Gesture gestures) {
            DelegateLink link = new DelegateLink(view, callbackDelegate, gestures);
            if(!links.Contains(link)) {
                links.Add(link);
                TryAttachLinks();
            }
        }
        /// <summary>
        /// Same as Register, but the new link is inserted at the front of the links list.
        /// </summary>
        void IGestureRecognizerService.RegisterTop(View view, IGestureRecognizerDelegate callbackDelegate, Gesture gestures) {
            DelegateLink link = new DelegateLink(view, callbackDelegate, gestures);
            if(!links.Contains(link)) {
                links.Insert(0, link);
                TryAttachLinks();
            }
        }
        /// <summary>
        /// The flags are 0 because link equality ignores them. Only the attachment on the view's
        /// current native view is removed.
        /// </summary>
        void IGestureRecognizerService.Unregister(View view, IGestureRecognizerDelegate callbackDelegate) {
            DelegateLink link = new DelegateLink(view, callbackDelegate, 0);
            links.Remove(link);
            DetachDroidView(visualTreeHelper.FindViewByModel(view), link);
        }
        /// <summary>
        /// Drops every link of the view, whatever its delegate, along with every attachment on the
        /// view's current native view.
        /// </summary>
        void IGestureRecognizerService.Unregister(View view) {
            links.RemoveAll(link => link.View == view);
            DetachDroidView(visualTreeHelper.FindViewByModel(view), DelegateLink.Invalid);
        }
        void IGestureRecognizerService.UnregisterAll() {
            // Iterates over a copy because DetachDroidView removes items from attaches during the
            // loop.
            foreach(AttachedLink link in attaches.ToArray()) {
                DetachDroidView(link.View, link.Link);
            }
            links.Clear();
        }
        /// <summary>
        /// lastTouch is set before the detectors run because their callbacks read it, and the drag
        /// creator sees a down first so it can reset. The scale detector sees every event, but the
        /// simple detector sees events only while no scale is in progress, so a pinch is not also
        /// read as taps or flings.
        /// </summary>
        public bool OnTouch(global::Android.Views.View v, MotionEvent e) {
            horizontalDragGestureCreator.OnTouch(e);
            lastTouch = v;
            bool scaleEventResult = scaleGestureDetector.OnTouchEvent(e);
            if(!scaleGestureDetector.IsInProgress)
                return simpleGestureDetector.OnTouchEvent(e);
            return scaleEventResult;
        }

        /// <summary>
        /// Returns the Forms view of the first attachment on the last touched native view, or null
        /// when there is none.
        /// </summary>
        private View GetAffectedView() {
            for(int i = 0; i < attaches.Count; i++) {
                AttachedLink attachedLink = attaches[i];
                if(attachedLink.View == lastTouch) {
                    return attachedLink.Link.View;
                }
            }
            return null;
        }
        public virtual bool OnDoubleTap(MotionEvent e) {
            TapGestureData tapData = new TapGestureData(GetAffectedView(), GetLocation(e));
            return TouchLinks(Gesture.DoubleTap, tapData);
        }
        public virtual bool OnSingleTapUp(MotionEvent e) {
            TapGestureData tapData = new TapGestureData(GetAffectedView(), GetLocation(e));
            return TouchLinks(Gesture.SingleTap, tapData);
        }
        public virtual bool OnLongTap(MotionEvent e) {
            TapGestureData tapData = new TapGestureData(GetAffectedView(), GetLocation(e));
            return TouchLinks(Gesture.LongTap, tapData);
        }
        /// <summary>
        /// Declining the down on a scroll view renderer makes the simple detector usually report
        /// the event as unhandled, which leaves it to the view's own touch handling.
        /// </summary>
        public virtual bool OnDown(MotionEvent e) {
            if(lastTouch is ExtendedScrollViewRenderer)
                return false;
            return true;
        }
        SwipeGestureData CreateSwipeGestureData(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
            return new SwipeGestureData(GetAffectedView()) { Location1 = GetLocation(e1), Location2 = GetLocation(e2), VelocityX = velocityX, VelocityY = velocityY };
        }
        /// <summary>
        /// Reports a swipe only for a mostly horizontal fling that covers more than 100 pixels at
        /// more than 100 pixels per second. Example: dx = -150, dy = 40 and velocityX = -800 give
        /// SwipeLeft. Any exception is swallowed and reported as unhandled.
        /// </summary>
        public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
            try {
                float diffY = e2.GetY() - e1.GetY();
                float diffX = e2.GetX() - e1.GetX();
                if(System.Math.Abs(diffX) > System.Math.Abs(diffY) && System.Math.Abs(diffX) > 100 && System.Math.Abs(velocityX) > 100) {
                    if(diffX > 0)
                        return OnSwipeRight(CreateSwipeGestureData(e1, e2, velocityX, velocityY));
                    else
                        return OnSwipeLeft(CreateSwipeGestureData(e1, e2, velocityX, velocityY));
                }
            } catch {
            }
            return false;
        }
        bool OnSwipeRight(SwipeGestureData data) {
            return TouchLinks(Gesture.SwipeRight, data);
        }
        bool OnSwipeLeft(SwipeGestureData data) {
            return TouchLinks(Gesture.SwipeLeft, data);
        }
        /// <summary>
        /// Spans and the focus point are converted from pixels to points using lastTouch's density.
        /// Unlike GetLocation, no scroll offset is added.
        /// </summary>
        ScaleGestureData CreateScaleGestureData(ScaleGestureDetector detector, GestureState state) {
            return new ScaleGestureData(GetAffectedView(), state) {
                CurrentSpan = DXAndroidUtils.PixelToDevicePoints(lastTouch, detector.CurrentSpanX, detector.CurrentSpanY),
                PreviousSpan = DXAndroidUtils.PixelToDevicePoints(lastTouch, detector.PreviousSpanX, detector.PreviousSpanY),
                Center = DXAndroidUtils.PixelToDevicePoints(lastTouch, detector.FocusX, detector.FocusY)
            };
        }
        public bool OnScaleBegin(ScaleGestureDetector detector) {
            ScaleGestureData data = CreateScaleGestureData(detector, GestureState.Began);
            return TouchLinks(Gesture.Scale, data);
        }
        public bool OnScale(ScaleGestureDetector detector) {
            ScaleGestureData data = CreateScaleGestureData(detector, GestureState.Changed);
            return TouchLinks(Gesture.Scale, data);
        }
        public void OnScaleEnd(ScaleGestureDetector detector) {
            ScaleGestureData data = CreateScaleGestureData(detector, GestureState.Ended);
            TouchLinks(Gesture.Scale, data);
        }

        /// <summary>
        /// Runs the action for every attachment on the last touched native view and ORs the
        /// results, so every matching delegate is called even after one of them returns true.
        /// </summary>
        bool TouchLinks(TouchAction action) {
            bool result = false;
            for(int i = 0; i < attaches.Count; i++) {
                var link = attaches[i];
                if(link.View == lastTouch)
                    result |= action(link.Link);
            }
            return result;
        }
        /// <summary>
        /// A link is called only when its flags contain every bit of the gesture.
        /// </summary>
        bool TouchLinks(Gesture gesture, GestureData data) {
            return TouchLinks(link => {
                if((link.Gestures & gesture) == gesture)
                    return link.Callback.GestureRecognized(gesture, data);
                return false;
            });
        }
		/// <summary>
		/// The pixel offsets are added before conversion, and the scroll renderer's Offset is added
		/// after it. Example: density 2, x 200, xDif 0 and Offset.X 30 give X = 130.
		/// </summary>
		Point GetLocation(MotionEvent e, double xDif = 0, double yDif = 0, bool addScrollOffset = true) {
			Point point = new Point(DXAndroidUtils.PixelToDevicePoints(lastTouch, e.GetX() + xDif), DXAndroidUtils.PixelToDevicePoints(lastTouch, e.GetY() + yDif));
			var scrollRenderer = lastTouch as ExtendedScrollViewRenderer;
			if(scrollRenderer != null && addScrollOffset)
				point = new Point(point.X + scrollRenderer.Offset.X, point.Y + scrollRenderer.Offset.Y);
			return point;
		}
		/// <summary>
		/// A link whose native view cannot be found stays in links and is tried again on the next
		/// registration or hierarchy change.
		/// </summary>
		void TryAttachLinks() {
            for(int i = 0; i < links.Count; i++) {
                DelegateLink link = links[i];
                if(!attaches.Find(attach => link.Equals(attach.Link)).IsValid) {
                    var view = visualTreeHelper.FindViewByModel(link.View);
                    AttachDroidView(view, link);
                }
            }
        }
        /// <summary>
        /// Every attached native view shares one listener, which is why dispatch has to filter by
        /// lastTouch.
        /// </summary>
        void AttachDroidView(global::Android.Views.View view, DelegateLink link) {
            if(view != null) {
                view.SetOnTouchListener(simpleGestureListener);
                AttachedLink attach = new AttachedLink(view, link);
                attaches.Add(attach);
            }
        }
        /// <summary>
        /// With the invalid link, every attachment of the view is dropped. Otherwise only the
        /// matching one is. The touch listener is cleared once no attachment of the view is left.
        /// </summary>
        void DetachDroidView(global::Android.Views.View view, DelegateLink link) {
            if(view != null) {
                if(link.Equals(DelegateLink.Invalid))
                    attaches.RemoveAll(attach => attach.View == view);
                else
                    attaches.RemoveAll(attach => attach.View == view && link.Equals(attach.Link));
                if(!attaches.Exists(attach => attach.View == view))
                    view.SetOnTouchListener(null);
            }
        }
        void ViewHierarchyChanged() {
            TryAttachLinks();
        }
        /// <summary>
        /// Registering the grid in the shared helper also starts hierarchy listening on its native
        /// group.
        /// </summary>
        public void SetNativeGrid(GridControl gridControl, ViewGroup view) {
            visualTreeHelper.RegisterGridControl(gridControl, view);
        }
        public void OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) {
            horizontalDragGestureCreator.OnScroll(e1, e2, distanceX, distanceY);
        }
        /// <summary>
        /// Picks the drag-enabled attachment that encloses the touched view and moves the point
        /// into that view's coordinates. It then makes that view lastTouch, so TouchLinks
        /// dispatches to its links. The distance is negated because a finger moving right gives a
        /// negative scroll distanceX.
        /// </summary>
        internal void SendHorizontalDragGesture(MotionEvent e, float distance, GestureState state) {
            AttachedLink link = GetDragAttachedLink(lastTouch);
            if(!Equals(link, AttachedLink.Invalid)) {
                Point touchPoint = GetDragTouchPount(link.View, lastTouch, e);
                lastTouch = link.View;
                distance = -distance;
                TouchLinks(Gesture.Drag, new DragGestureData(link.Link.View, touchPoint, distance, state));
            }
        }
        /// <summary>
        /// Walks up the Parent chain from the child, and a view counts as inside itself. The walk
        /// ends when a parent is not an Android view.
        /// </summary>
        bool CheckChildParentRelations(global::Android.Views.View childView, global::Android.Views.View parentView) {
            if(childView == null)
                return false;
            if(childView == parentView)
                return true;
            return CheckChildParentRelations(childView.Parent as global::Android.Views.View, parentView);
        }
        /// <summary>
        /// Adds the screen offset of the touched view relative to the drag view. Example: touched
        /// view at screen x 300, drag view at x 100 and event x 50 give 250 pixels before
        /// conversion, with no scroll offset added.
        /// </summary>
        Point GetDragTouchPount(global::Android.Views.View realTouchView, global::Android.Views.View requiredView, MotionEvent e) {
            int[] realViewPoint = new int[2];
            int[] requiredViewPoint = new int[2];
            realTouchView.GetLocationOnScreen(realViewPoint);
            requiredView.GetLocationOnScreen(requiredViewPoint);
            return GetLocation(e, requiredViewPoint[0] - realViewPoint[0], requiredViewPoint[1] - realViewPoint[1], false);
        }
        /// <summary>
        /// The first match in attaches order wins.
        /// </summary>
        AttachedLink GetDragAttachedLink(global::Android.Views.View touchObject) {
            foreach(AttachedLink link in attaches) {
                if((link.Link.Gestures & Gesture.Drag) == Gesture.Drag && CheckChildParentRelations(touchObject, link.View))
                    return link;
            }
            return AttachedLink.Invalid;
        }

        delegate bool TouchAction(DelegateLink link);
    }
}
