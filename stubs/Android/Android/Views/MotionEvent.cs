// Stand-in for Mono.Android's Android.Views.MotionEvent: one step of a touch (down, move, up, cancel, or a further
// finger down or up) with the time and the position of each finger, in the receiving view's pixels.
using System;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
        PointerIndexShift = 8,
        PointerIndexMask = 65280
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float[] xs, ys;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float[] xs, float[] ys)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            this.xs = xs;
            this.ys = ys;
        }

        public long DownTime { get; }

        public long EventTime { get; }

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked
        {
            get { return Action & MotionEventActions.Mask; }
        }

        public int ActionIndex
        {
            get { return ((int)Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift; }
        }

        public int PointerCount
        {
            get { return xs.Length; }
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(downTime, eventTime, action, new[] { x }, new[] { y });
        }

        // The stand-in's way to make an event of several fingers (Android's takes pointer properties and coordinates);
        // for PointerDown and PointerUp the finger's index goes in the action, as on Android.
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float[] xs, float[] ys)
        {
            return new MotionEvent(downTime, eventTime, action, (float[])xs.Clone(), (float[])ys.Clone());
        }

        public static MotionEvent Obtain(MotionEvent other)
        {
            return Obtain(other.DownTime, other.EventTime, other.Action, other.xs, other.ys);
        }

        internal MotionEvent Copy(MotionEventActions action, float dx, float dy)
        {
            return new MotionEvent(DownTime, EventTime, action, Array.ConvertAll(xs, x => x + dx), Array.ConvertAll(ys, y => y + dy));
        }

        public float GetX()
        {
            return xs[0];
        }

        public float GetY()
        {
            return ys[0];
        }

        public float GetX(int pointerIndex)
        {
            return xs[pointerIndex];
        }

        public float GetY(int pointerIndex)
        {
            return ys[pointerIndex];
        }

        public override string ToString()
        {
            return "MotionEvent { action=" + Action + ", x=" + xs[0] + ", y=" + ys[0] + ", eventTime=" + EventTime + " }";
        }
    }
}
