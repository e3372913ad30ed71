// Stand-in for Mono.Android's Android.Widget.ScrollView: a group that scrolls its one child vertically. A finger
// moving past the touch slop drags it (taken over from the child it went to), each step going through OverScrollBy;
// ScrollTo keeps the position within the child's height.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        float lastMotionY;
        bool beingDragged;

        public ScrollView(Context context) : base(context)
        {
        }

        int TouchSlop
        {
            get { return (int)(8 * Resources.DisplayMetrics.Density); }
        }

        int ScrollRange
        {
            get { return ChildCount == 0 ? 0 : Math.Max(0, GetChildAt(0).Height - Height); }
        }

        /// <summary>
        /// Any x is forced to 0 here; Android's ScrollView clamps x against the child's width, as
        /// it does y against the child's height.
        /// </summary>
        public override void ScrollTo(int x, int y)
        {
            base.ScrollTo(0, Math.Max(0, Math.Min(ScrollRange, y)));
        }

        /// <summary>
        /// This jumps at once; Android animates the scroll over a short time.
        /// </summary>
        public void SmoothScrollTo(int x, int y)
        {
            ScrollTo(x, y);
        }

        protected override void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {
            base.ScrollTo(scrollX, scrollY);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            var action = ev.ActionMasked;
            if (action == MotionEventActions.Down)
            {
                lastMotionY = ev.GetY();
                beingDragged = false;
            }
            else if (action == MotionEventActions.Move && !beingDragged && Math.Abs(ev.GetY() - lastMotionY) > TouchSlop)
            {
                beingDragged = true;
                lastMotionY = ev.GetY();
            }
            else if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
                beingDragged = false;
            return beingDragged;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    lastMotionY = ev.GetY();
                    beingDragged = false;
                    break;
                case MotionEventActions.Move:
                    int deltaY = (int)(lastMotionY - ev.GetY());
                    if (!beingDragged && Math.Abs(deltaY) > TouchSlop)
                    {
                        beingDragged = true;
                        deltaY += deltaY > 0 ? -TouchSlop : TouchSlop;
                    }
                    if (beingDragged)
                    {
                        lastMotionY = ev.GetY();
                        OverScrollBy(0, deltaY, 0, ScrollY, 0, ScrollRange, 0, 0, true);
                    }
                    break;
                // A lifted finger stops the scroll here; Android keeps it going as a fling with
                // the finger's speed.
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    beingDragged = false;
                    break;
            }
            return true;
        }
    }
}
