// Stand-in for Mono.Android's Android.Views.GestureDetector: turns the motion events of touches into taps, double taps,
// long presses, scrolls and flings, by Android's rules: a tap stays within the touch slop; a second down within the
// double-tap timeout and slop of the last up is a double tap; a finger held past the long-press timeout is a long press
// (no tap follows); a move past the slop scrolls; an up moving faster than the minimum fling velocity flings.
// Android's detector times the long press, the show press and the single-tap confirmation with a handler; this one
// judges them by the events' times when the next event comes. Built without a context, it uses Android's unscaled
// defaults, as Android's deprecated constructor does.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public class GestureDetector : Java.Lang.Object
    {
        const long TapTimeout = 100, LongPressTimeout = 500, DoubleTapTimeout = 300, DoubleTapMinTime = 40;
        const float TouchSlop = 8, DoubleTapSlop = 100, MinimumFlingVelocity = 50, MaximumFlingVelocity = 8000;

        readonly IOnGestureListener listener;
        IOnDoubleTapListener doubleTapListener;
        MotionEvent currentDown, previousUp;
        long showPressAt, longPressAt, tapAt;
        bool stillDown, inLongPress, isDoubleTapping, alwaysInTapRegion, alwaysInBiggerTapRegion, deferConfirmSingleTap;
        float lastFocusX, lastFocusY, downFocusX, downFocusY;
        /// <summary>
        /// Focus positions with their times, taken only at moves and the up; Android's detector
        /// feeds every event to a VelocityTracker and measures the lifted pointer's velocity.
        /// </summary>
        readonly List<float[]> samples = new List<float[]>();

        public GestureDetector(IOnGestureListener listener)
        {
            this.listener = listener;
            doubleTapListener = listener as IOnDoubleTapListener;
        }

        public void SetOnDoubleTapListener(IOnDoubleTapListener onDoubleTapListener)
        {
            doubleTapListener = onDoubleTapListener;
        }

        public bool OnTouchEvent(MotionEvent ev)
        {
            // Because the timed steps run only here, a finger held still with no further event
            // gets no show press or long press until its next move or up arrives, and both then
            // carry currentDown.
            RunDue(ev.EventTime);
            var action = ev.ActionMasked;
            int skip = action == MotionEventActions.PointerUp ? ev.ActionIndex : -1;
            float sumX = 0, sumY = 0;
            int count = 0;
            for (int i = 0; i < ev.PointerCount; i++)
            {
                if (i == skip)
                    continue;
                sumX += ev.GetX(i);
                sumY += ev.GetY(i);
                count++;
            }
            float focusX = sumX / count, focusY = sumY / count;
            bool handled = false;
            switch (action)
            {
                case MotionEventActions.PointerDown:
                    downFocusX = lastFocusX = focusX;
                    downFocusY = lastFocusY = focusY;
                    showPressAt = longPressAt = tapAt = 0;
                    isDoubleTapping = alwaysInTapRegion = alwaysInBiggerTapRegion = deferConfirmSingleTap = inLongPress = false;
                    break;
                case MotionEventActions.PointerUp:
                    downFocusX = lastFocusX = focusX;
                    downFocusY = lastFocusY = focusY;
                    break;
                case MotionEventActions.Down:
                    if (doubleTapListener != null)
                    {
                        bool hadTap = tapAt != 0;
                        tapAt = 0;
                        if (currentDown != null && previousUp != null && hadTap && IsConsideredDoubleTap(currentDown, previousUp, ev))
                        {
                            isDoubleTapping = true;
                            handled |= doubleTapListener.OnDoubleTap(currentDown);
                            handled |= doubleTapListener.OnDoubleTapEvent(ev);
                        }
                        else
                            tapAt = ev.EventTime + DoubleTapTimeout;
                    }
                    downFocusX = lastFocusX = focusX;
                    downFocusY = lastFocusY = focusY;
                    currentDown = MotionEvent.Obtain(ev);
                    alwaysInTapRegion = alwaysInBiggerTapRegion = stillDown = true;
                    inLongPress = deferConfirmSingleTap = false;
                    longPressAt = ev.DownTime + LongPressTimeout;
                    showPressAt = ev.DownTime + TapTimeout;
                    samples.Clear();
                    handled |= listener.OnDown(ev);
                    break;
                case MotionEventActions.Move:
                    if (inLongPress)
                        break;
                    float scrollX = lastFocusX - focusX, scrollY = lastFocusY - focusY;
                    if (isDoubleTapping)
                        handled |= doubleTapListener.OnDoubleTapEvent(ev);
                    else if (alwaysInTapRegion)
                    {
                        float dx = focusX - downFocusX, dy = focusY - downFocusY, distance = dx * dx + dy * dy;
                        if (distance > TouchSlop * TouchSlop)
                        {
                            handled = listener.OnScroll(currentDown, ev, scrollX, scrollY);
                            lastFocusX = focusX;
                            lastFocusY = focusY;
                            alwaysInTapRegion = alwaysInBiggerTapRegion = false;
                            tapAt = showPressAt = longPressAt = 0;
                        }
                    }
                    else if (Math.Abs(scrollX) >= 1 || Math.Abs(scrollY) >= 1)
                    {
                        handled = listener.OnScroll(currentDown, ev, scrollX, scrollY);
                        lastFocusX = focusX;
                        lastFocusY = focusY;
                    }
                    break;
                case MotionEventActions.Up:
                    stillDown = false;
                    if (isDoubleTapping)
                        handled |= doubleTapListener.OnDoubleTapEvent(ev);
                    else if (inLongPress)
                    {
                        tapAt = 0;
                        inLongPress = false;
                    }
                    else if (alwaysInTapRegion)
                    {
                        handled = listener.OnSingleTapUp(ev);
                        if (deferConfirmSingleTap && doubleTapListener != null)
                            doubleTapListener.OnSingleTapConfirmed(ev);
                    }
                    else
                    {
                        samples.Add(new float[] { ev.EventTime, focusX, focusY });
                        float velocityX = Velocity(1), velocityY = Velocity(2);
                        if (Math.Abs(velocityY) > MinimumFlingVelocity || Math.Abs(velocityX) > MinimumFlingVelocity)
                            handled = listener.OnFling(currentDown, ev, velocityX, velocityY);
                    }
                    previousUp = MotionEvent.Obtain(ev);
                    isDoubleTapping = deferConfirmSingleTap = false;
                    showPressAt = longPressAt = 0;
                    break;
                case MotionEventActions.Cancel:
                    showPressAt = longPressAt = tapAt = 0;
                    isDoubleTapping = stillDown = alwaysInTapRegion = alwaysInBiggerTapRegion = deferConfirmSingleTap = inLongPress = false;
                    break;
            }
            if (action == MotionEventActions.Move)
                samples.Add(new float[] { ev.EventTime, focusX, focusY });
            return handled;
        }

        // The pending timed steps that are due by the given time, in the order of their times.
        void RunDue(long now)
        {
            while (true)
            {
                long next = long.MaxValue;
                foreach (var at in new[] { showPressAt, longPressAt, tapAt })
                    if (at != 0 && at <= now && at < next)
                        next = at;
                if (next == long.MaxValue)
                    return;
                if (next == showPressAt)
                {
                    showPressAt = 0;
                    listener.OnShowPress(currentDown);
                }
                else if (next == longPressAt)
                {
                    longPressAt = tapAt = 0;
                    deferConfirmSingleTap = false;
                    inLongPress = true;
                    listener.OnLongPress(currentDown);
                }
                else
                {
                    tapAt = 0;
                    if (doubleTapListener != null && !stillDown)
                        doubleTapListener.OnSingleTapConfirmed(currentDown);
                    else
                        deferConfirmSingleTap = true;
                }
            }
        }

        // Pixels per second over the last 100 ms of the touch, clamped to the maximum fling velocity.
        float Velocity(int axis)
        {
            // Only the two end samples of the window count here; Android's VelocityTracker fits a
            // curve through all recent samples, so the values differ on uneven motion.
            var last = samples[samples.Count - 1];
            var first = samples.Find(s => last[0] - s[0] <= 100);
            float time = last[0] - first[0];
            if (time <= 0)
                return 0;
            float velocity = (last[axis] - first[axis]) * 1000 / time;
            return Math.Max(-MaximumFlingVelocity, Math.Min(MaximumFlingVelocity, velocity));
        }

        bool IsConsideredDoubleTap(MotionEvent firstDown, MotionEvent firstUp, MotionEvent secondDown)
        {
            if (!alwaysInBiggerTapRegion)
                return false;
            long time = secondDown.EventTime - firstUp.EventTime;
            if (time > DoubleTapTimeout || time < DoubleTapMinTime)
                return false;
            float dx = firstDown.GetX() - secondDown.GetX(), dy = firstDown.GetY() - secondDown.GetY();
            return dx * dx + dy * dy < DoubleTapSlop * DoubleTapSlop;
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);

            void OnShowPress(MotionEvent e);

            bool OnSingleTapUp(MotionEvent e);

            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            void OnLongPress(MotionEvent e);

            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        public interface IOnDoubleTapListener
        {
            bool OnSingleTapConfirmed(MotionEvent e);

            bool OnDoubleTap(MotionEvent e);

            bool OnDoubleTapEvent(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e)
            {
                return false;
            }

            public virtual void OnShowPress(MotionEvent e)
            {
            }

            public virtual bool OnSingleTapUp(MotionEvent e)
            {
                return false;
            }

            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return false;
            }

            public virtual void OnLongPress(MotionEvent e)
            {
            }

            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }

            public virtual bool OnSingleTapConfirmed(MotionEvent e)
            {
                return false;
            }

            public virtual bool OnDoubleTap(MotionEvent e)
            {
                return false;
            }

            public virtual bool OnDoubleTapEvent(MotionEvent e)
            {
                return false;
            }
        }
    }
}
