// Stand-in for Mono.Android's Android.Views.ScaleGestureDetector: turns the motion events of two or more fingers into
// a pinch, by Android's rules: the focus is the fingers' mean position and the span twice their mean distance from it;
// a pinch begins once the span is at least the minimum span (27 mm) and has moved past the span slop (twice the touch
// slop), goes on with each move, and ends when a finger goes down or up or the span falls below the minimum.
using System;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// No quick scale (double tap, then drag) or stylus-button scale is detected here; Android's
    /// detector supports both, with quick scale on by default for current target SDKs.
    /// </summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        readonly IOnScaleGestureListener listener;
        readonly float spanSlop, minSpan;
        float initialSpan;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener)
        {
            this.listener = listener;
            float density = context.Resources.DisplayMetrics.Density;
            spanSlop = 2 * 8 * density;
            // Millimetres become pixels by 160 × density here, whereas Android uses the display's
            // xdpi; with density 2 this gives 27 / 25.4 × 320 ≈ 340 px, and the span slop is 32
            // px.
            minSpan = 27 / 25.4f * 160 * density;
        }

        public bool IsInProgress { get; private set; }

        public float FocusX { get; private set; }

        public float FocusY { get; private set; }

        public float CurrentSpan { get; private set; }

        public float CurrentSpanX { get; private set; }

        public float CurrentSpanY { get; private set; }

        public float PreviousSpan { get; private set; }

        public float PreviousSpanX { get; private set; }

        public float PreviousSpanY { get; private set; }

        public bool OnTouchEvent(MotionEvent ev)
        {
            var action = ev.ActionMasked;
            bool streamComplete = action == MotionEventActions.Up || action == MotionEventActions.Cancel;
            if (action == MotionEventActions.Down || streamComplete)
            {
                if (IsInProgress)
                {
                    listener.OnScaleEnd(this);
                    IsInProgress = false;
                    initialSpan = 0;
                }
                if (streamComplete)
                    return true;
            }
            bool configChanged = action == MotionEventActions.Down || action == MotionEventActions.PointerUp || action == MotionEventActions.PointerDown;
            int skip = action == MotionEventActions.PointerUp ? ev.ActionIndex : -1;
            int count = skip < 0 ? ev.PointerCount : ev.PointerCount - 1;
            float sumX = 0, sumY = 0, devX = 0, devY = 0;
            for (int i = 0; i < ev.PointerCount; i++)
            {
                if (i == skip)
                    continue;
                sumX += ev.GetX(i);
                sumY += ev.GetY(i);
            }
            float focusX = sumX / count, focusY = sumY / count;
            for (int i = 0; i < ev.PointerCount; i++)
            {
                if (i == skip)
                    continue;
                devX += Math.Abs(ev.GetX(i) - focusX);
                devY += Math.Abs(ev.GetY(i) - focusY);
            }
            float spanX = devX / count * 2, spanY = devY / count * 2, span = (float)Math.Sqrt(spanX * spanX + spanY * spanY);
            bool wasInProgress = IsInProgress;
            FocusX = focusX;
            FocusY = focusY;
            if (IsInProgress && (span < minSpan || configChanged))
            {
                listener.OnScaleEnd(this);
                IsInProgress = false;
                initialSpan = span;
            }
            if (configChanged)
            {
                PreviousSpanX = CurrentSpanX = spanX;
                PreviousSpanY = CurrentSpanY = spanY;
                initialSpan = PreviousSpan = CurrentSpan = span;
            }
            if (!IsInProgress && span >= minSpan && (wasInProgress || Math.Abs(span - initialSpan) > spanSlop))
            {
                PreviousSpanX = CurrentSpanX = spanX;
                PreviousSpanY = CurrentSpanY = spanY;
                PreviousSpan = CurrentSpan = span;
                IsInProgress = listener.OnScaleBegin(this);
            }
            if (action == MotionEventActions.Move)
            {
                CurrentSpanX = spanX;
                CurrentSpanY = spanY;
                CurrentSpan = span;
                if (!IsInProgress || listener.OnScale(this))
                {
                    PreviousSpanX = CurrentSpanX;
                    PreviousSpanY = CurrentSpanY;
                    PreviousSpan = CurrentSpan;
                }
            }
            return true;
        }

        public interface IOnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);

            bool OnScaleBegin(ScaleGestureDetector detector);

            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector)
            {
                return false;
            }

            public virtual bool OnScaleBegin(ScaleGestureDetector detector)
            {
                return true;
            }

            public virtual void OnScaleEnd(ScaleGestureDetector detector)
            {
            }
        }
    }
}
