// Stand-in for Mono.Android's Android.Views.View and ViewGroup, continued: the view tree as Android runs it. A view
// has an id, a frame in its parent (Layout), a scroll position, a visibility and a touch listener; touches reach a
// view by DispatchTouchEvent (its touch listener first, then OnTouchEvent); a group hands a down to the visible child
// under it and the rest of that touch to the same child, unless OnInterceptTouchEvent takes it over (the child gets a
// cancel). A group keeps one hierarchy-change listener, told of each child added or removed. Views in the tree of the
// activity's window (DecorView) are attached to it: OnAttachedToWindow when they join it, OnDetachedFromWindow when
// they leave.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum TextAlignment
    {
        Gravity = 1
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48
    }

    public partial class View
    {
        public const int NoId = -1;
        static int nextId = 1;
        IOnTouchListener touchListener;

        public int Id { get; set; } = NoId;

        public bool Clickable { get; set; }

        public ViewStates Visibility { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        // The stand-in keeps the resource a background was set from (Android only draws it).
        public int BackgroundResource { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        public bool IsAttachedToWindow { get; private set; }

        /// <summary>
        /// Ids only count up here; Android's GenerateViewId goes back to 1 before its ids would
        /// reach the range that resource ids use.
        /// </summary>
        public static int GenerateViewId()
        {
            return nextId++;
        }

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// Left and right are passed on as start and end, which matches Android only in a
        /// left-to-right layout; in a right-to-left one, Android's SetPadding keeps them as left
        /// and right.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
            SetPaddingRelative(left, top, right, bottom);
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
            BackgroundResource = 0;
        }

        public void SetBackgroundDrawable(Drawable background)
        {
            Background = background;
            BackgroundResource = 0;
        }

        /// <summary>
        /// Background stays null here, whereas Android loads the resource's drawable and sets it as
        /// the background.
        /// </summary>
        public void SetBackgroundResource(int resid)
        {
            Resources.GetResourceName(resid);
            Background = null;
            BackgroundResource = resid;
        }

        public virtual View FindViewById(int id)
        {
            return id != NoId && Id == id ? this : null;
        }

        public void GetLocationOnScreen(int[] location)
        {
            int x = 0, y = 0;
            for (View view = this; view != null; view = view.Parent)
            {
                x += view.Left - (view.Parent?.ScrollX ?? 0);
                y += view.Top - (view.Parent?.ScrollY ?? 0);
            }
            location[0] = x;
            location[1] = y;
        }

        public virtual void ScrollTo(int x, int y)
        {
            if (x == ScrollX && y == ScrollY)
                return;
            int oldX = ScrollX, oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }

        protected virtual bool OverScrollBy(int deltaX, int deltaY, int scrollX, int scrollY, int scrollRangeX, int scrollRangeY,
            int maxOverScrollX, int maxOverScrollY, bool isTouchEvent)
        {
            int newX = scrollX + deltaX, newY = scrollY + deltaY;
            bool clampedX = newX < -maxOverScrollX || newX > scrollRangeX + maxOverScrollX;
            bool clampedY = newY < -maxOverScrollY || newY > scrollRangeY + maxOverScrollY;
            newX = Math.Max(-maxOverScrollX, Math.Min(scrollRangeX + maxOverScrollX, newX));
            newY = Math.Max(-maxOverScrollY, Math.Min(scrollRangeY + maxOverScrollY, newY));
            OnOverScrolled(newX, newY, clampedX, clampedY);
            return clampedX || clampedY;
        }

        protected virtual void OnOverScrolled(int scrollX, int scrollY, bool clampedX, bool clampedY)
        {
        }

        public void SetOnTouchListener(IOnTouchListener l)
        {
            touchListener = l;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e))
                return true;
            return OnTouchEvent(e);
        }

        /// <summary>
        /// A clickable view takes the touch but never clicks here; Android's OnTouchEvent also
        /// performs the click when the finger lifts over the view.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return Clickable;
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnFinishInflate()
        {
        }

        internal virtual void DispatchAttachedToWindow()
        {
            IsAttachedToWindow = true;
            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            OnDetachedFromWindow();
            IsAttachedToWindow = false;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }
    }

    public partial class ViewGroup
    {
        IOnHierarchyChangeListener hierarchyListener;
        View touchTarget;

        public void SetOnHierarchyChangeListener(IOnHierarchyChangeListener listener)
        {
            hierarchyListener = listener;
        }

        public int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        public void RemoveAllViews()
        {
            while (children.Count > 0)
                RemoveView(children[children.Count - 1]);
        }

        // Takes the child out without telling anyone, as Android's does while it moves views.
        protected virtual void DetachViewFromParent(int index)
        {
            children[index].Parent = null;
            children.RemoveAt(index);
        }

        protected virtual void OnViewAdded(View child)
        {
        }

        protected virtual void OnViewRemoved(View child)
        {
        }

        void ChildAdded(View child)
        {
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow();
            OnViewAdded(child);
            hierarchyListener?.OnChildViewAdded(this, child);
        }

        void ChildRemoving(View child)
        {
            if (touchTarget == child)
                touchTarget = null;
            if (child.IsAttachedToWindow)
                child.DispatchDetachedFromWindow();
        }

        void ChildRemoved(View child)
        {
            OnViewRemoved(child);
            hierarchyListener?.OnChildViewRemoved(this, child);
        }

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in children.ToArray())
                child.DispatchAttachedToWindow();
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in children.ToArray())
                child.DispatchDetachedFromWindow();
            base.DispatchDetachedFromWindow();
        }

        public override View FindViewById(int id)
        {
            var found = base.FindViewById(id);
            for (int i = 0; found == null && i < children.Count; i++)
                found = children[i].FindViewById(id);
            return found;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            var action = e.ActionMasked;
            if (action == MotionEventActions.Down)
                touchTarget = null;
            // Only a first finger's down picks a child here; a later finger's PointerDown goes to
            // the current target, whereas Android may hand it to another child under that finger.
            if (action == MotionEventActions.Down || touchTarget != null)
            {
                if (OnInterceptTouchEvent(e))
                {
                    if (touchTarget != null)
                    {
                        DispatchToChild(touchTarget, e, MotionEventActions.Cancel);
                        touchTarget = null;
                        return true;
                    }
                }
                else if (touchTarget != null)
                {
                    var target = touchTarget;
                    if (action == MotionEventActions.Up || action == MotionEventActions.Cancel)
                        touchTarget = null;
                    return DispatchToChild(target, e, e.Action);
                }
                else
                {
                    float x = e.GetX() + ScrollX, y = e.GetY() + ScrollY;
                    for (int i = children.Count - 1; i >= 0; i--)
                    {
                        var child = children[i];
                        // The hit test uses the child's frame only; Android also maps the point
                        // through the child's transform (translation, scale, rotation) before
                        // testing it.
                        if (child.Visibility == ViewStates.Visible && x >= child.Left && x < child.Right && y >= child.Top && y < child.Bottom
                            && DispatchToChild(child, e, e.Action))
                        {
                            touchTarget = child;
                            return true;
                        }
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }

        bool DispatchToChild(View child, MotionEvent e, MotionEventActions action)
        {
            return child.DispatchTouchEvent(e.Copy(action, ScrollX - child.Left, ScrollY - child.Top));
        }

        public interface IOnHierarchyChangeListener
        {
            void OnChildViewAdded(View parent, View child);

            void OnChildViewRemoved(View parent, View child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    // The root of the activity's window: attached from the start, the size of the screen.
    sealed class DecorView : ViewGroup
    {
        public DecorView() : base(Application.Context)
        {
            var metrics = Resources.DisplayMetrics;
            Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
            DispatchAttachedToWindow();
        }
    }
}
