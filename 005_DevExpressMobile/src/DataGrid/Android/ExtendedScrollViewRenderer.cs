/*
 * Android renderer for a scroll view that converts offsets between device points and pixels,
 * passes touches to a gesture recognizer service and drives a pull-to-refresh bar held in the
 * parent grid. DispatchTouchEvent feeds each event to the service once and caches the answer,
 * which OnTouchEvent reuses. OnTouchEvent records the last action. OverScrollBy uses that action
 * with isRefreshData, barIsShown and refreshing to grow the bar while the user pulls down at the
 * top. OnElementChanged links the renderer to its element and reads whether pull-to-refresh is on.
 */
using System;
using DevExpress.Mobile.DataGrid.Internal;
using DevExpress.Mobile.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using XamarinPoint = Xamarin.Forms.Point;
using Android.Util;
using ScrollView = Xamarin.Forms.ScrollView;
 
namespace DevExpress.Mobile.DataGrid.Android {
    public class ExtendedScrollViewRenderer : ScrollViewRenderer, INativeScrollView {
        /// <summary>
        /// Copied from the parent GridControl's IsPullToRefreshEnabled; while false, all
        /// pull-to-refresh handling is skipped.
        /// </summary>
        bool isRefreshData;
        /// <summary>
        /// Action of the last event seen by OnTouchEvent; OverScrollBy drives the bar only while
        /// this is Move.
        /// </summary>
        MotionEventActions lastEvent;
        /// <summary>
        /// Set once progress reaches 100; it stops further bar updates until a non-Move event
        /// clears it.
        /// </summary>
        bool refreshing;
        /// <summary>
        /// True while the bar is visible and tracking; it lets OverScrollBy keep updating after the
        /// offset rises above zero.
        /// </summary>
        bool barIsShown = false;
        /// <summary>
        /// Null when no gesture service was found; OnTouchEvent compares it by reference.
        /// </summary>
        MotionEvent fedEvent;
        bool fedEventHandled;
        /// <summary>
        /// Offsets arrive in device points and are converted to pixels, truncated to int.
        /// </summary>
        void INativeScrollView.ScrollTo(Point offset, bool animated) {
            int x = (int)DXAndroidUtils.DevicePointsToPixel(this, offset.X);
            int y = (int)DXAndroidUtils.DevicePointsToPixel(this, offset.Y);
            if(animated)
                SmoothScrollTo(x, y);
            else
                this.ScrollTo(x, y);
        }
        /// <summary>
        /// Falls back to Point.Zero for other elements, which DispatchTouchEvent then treats as
        /// being at the top.
        /// </summary>
        public Point Offset { get { return (Element as ExtendedScrollView)?.Offset ?? Point.Zero; } }
        protected override void OnScrollChanged(int l, int t, int oldl, int oldt) {
            base.OnScrollChanged(l, t, oldl, oldt);
            (Element as IExtendedScrollView)?.SetOffset(new Point(DXAndroidUtils.PixelToDevicePoints(this, l), DXAndroidUtils.PixelToDevicePoints(this, t)));
        }
        /// <summary>
        /// Lets the gesture service see the event first. If it does not consume the event and the
        /// view is scrolled to the top, OnTouchEvent runs directly so pull-to-refresh can track the
        /// pull. This only happens above JellyBean. Any exception reports the event as unhandled.
        /// OnTouchEvent takes the service's answer for that event instead of feeding it again.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e) {
            try {
                var gestureServce = GlobalServices.Instance.GetService<IGestureRecognizerService>() as DroidGestureRecognizerService;
                fedEvent = gestureServce != null ? e : null;
                fedEventHandled = gestureServce != null && gestureServce.OnTouch(this, e);
                if(gestureServce != null && !fedEventHandled && Build.VERSION.SdkInt > BuildVersionCodes.JellyBean) {
                    if (Offset.Y <= 0) {
                        OnTouchEvent(e);
                    }
                }
                // The base dispatch still runs after the direct call, so OnTouchEvent can see the
                // same event twice and reuses the cached answer both times.
                return base.DispatchTouchEvent(e);
            } catch { return false; }
        }
        protected override bool OverScrollBy(int deltaX, int deltaY, int scrollX, int scrollY, int scrollRangeX, int scrollRangeY, int maxOverScrollX, int maxOverScrollY, bool isTouchEvent) {
            // Returning true without calling base skips the scroll entirely.
            if(((Element as ExtendedScrollView)?.PreventAndroidScrolling ?? false))
                return true;
            // Target position in device points; zero or less means the content is at or pulled
            // past the top.
            double offsetY = DXAndroidUtils.PixelToDevicePoints(this, deltaY + scrollY);
            if(isRefreshData && lastEvent == MotionEventActions.Move) {
                if(scrollY <= 0) {
                    // On the first downward pull the delta is zeroed, so that event only shows the
                    // bar and leaves progress unchanged.
                    if(!barIsShown && deltaY <= 0) {
                        deltaY = 0;
                    }
                    if(offsetY <= 0 || barIsShown) {
                        if(!refreshing) {
                            barIsShown = true;
                            PullToRefreshView pullToRefreshView = GetView<PullToRefreshView>();
                            pullToRefreshView.Visibility = true;
                            int pullDelta = (int)DXAndroidUtils.PixelToDevicePoints(this, deltaY);
                            // A downward pull gives a negative delta, so subtracting it grows
                            // progress: at 90 with a pull of -12 points, 90 + 12 = 102 reaches
                            // 100, refreshing is set and progress becomes 102.
                            if(pullToRefreshView.Progress - pullDelta >= 100) {
                                refreshing = true;
                                (Element as IExtendedScrollView)?.SetOffset(new Point(DXAndroidUtils.PixelToDevicePoints(this, 0), DXAndroidUtils.PixelToDevicePoints(this, 1)));
                            }
                            pullToRefreshView.Progress -= pullDelta;
                            // Returning false without calling base keeps the content still while
                            // the bar tracks the pull.
                            return false;
                        }
                    }
                }
            }
            return base.OverScrollBy(deltaX, deltaY, scrollX, scrollY, scrollRangeX, scrollRangeY, maxOverScrollX, maxOverScrollY, isTouchEvent);
        }
        public override bool OnTouchEvent(MotionEvent e) {
            lastEvent = e.Action;
            var gestureServce = GlobalServices.Instance.GetService<IGestureRecognizerService>() as DroidGestureRecognizerService;
            // Any action other than Move ends a pull: a bar that has not reached refresh is hidden
            // and reset; otherwise only the flags are cleared and the bar stays as it is.
            if(isRefreshData && lastEvent != MotionEventActions.Move) {
                if(!refreshing && barIsShown) {
                    HideBar();
                } else {
                    barIsShown = false;
                    refreshing = false;
                }
            }
            if(gestureServce != null) {
                // Only when the service leaves the event unhandled does the base scroll view
                // process it.
                if(!(e == fedEvent ? fedEventHandled : gestureServce.OnTouch(this, e)))
                    return base.OnTouchEvent(e);
                return true;
            } else {
                return base.OnTouchEvent(e);
            }
        }
        protected override void OnElementChanged(VisualElementChangedEventArgs e) {
            base.OnElementChanged(e);
            var oldRegistrar = e.OldElement as IExtendedScrollView;
            if(oldRegistrar != null)
                oldRegistrar.RegisterNativeScrollView(null);
            var registrar = e.NewElement as IExtendedScrollView;
            if(registrar != null) {
                registrar.RegisterNativeScrollView(this);
            }
            // A new element, when there is one, must be an ExtendedScrollView.
            if(registrar != null && ((ExtendedScrollView)registrar).Parent is GridControl) {
                // Set only here, so the old value stays when the new parent is not a GridControl.
                this.isRefreshData = ((GridControl)((ExtendedScrollView)registrar).Parent).IsPullToRefreshEnabled;
            }
        }
        /// <summary>
        /// Returns the first child of the parent grid that is a T, or null; the cast throws if the
        /// parent is not a GridControl.
        /// </summary>
        private T GetView<T>() where T : Xamarin.Forms.View {
            GridControl gridControl = (GridControl)Element.Parent;
            for(int i = 0; i < gridControl.Children.Count; i++) {
                if(gridControl.Children[i] is T) {
                    return (T)gridControl.Children[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Resetting progress to zero makes the next pull start from an empty bar.
        /// </summary>
        private void HideBar() {
            PullToRefreshView pullToRefreshView = GetView<PullToRefreshView>();
            pullToRefreshView.Progress = 0;
            pullToRefreshView.Visibility = false;
            barIsShown = false;
        }
    }
}
