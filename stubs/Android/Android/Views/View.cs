// Stand-in for Mono.Android's Android.Views.View and ViewGroup: a native view with padding, a background and focus
// (one view of the window has it at a time), and a group that holds child views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        static View focused;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources
        {
            get { return Context.Resources; }
        }

        public ViewGroup Parent { get; internal set; }

        public Drawable Background { get; set; }

        public int PaddingStart { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingEnd { get; private set; }

        public int PaddingBottom { get; private set; }

        public bool HasFocus
        {
            get { return focused == this; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        public void SetPaddingRelative(int start, int top, int end, int bottom)
        {
            PaddingStart = start;
            PaddingTop = top;
            PaddingEnd = end;
            PaddingBottom = bottom;
        }

        public bool RequestFocus()
        {
            if (focused == this)
                return true;
            var old = focused;
            focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (focused != this)
                return;
            // No view gets focus after this here; Android may hand it to the first focusable view
            // when not in touch mode.
            focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ClearFocus();
            base.Dispose(disposing);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    public partial class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public void AddView(View child)
        {
            // A child that already has a parent is moved here, where Android's ViewGroup throws
            // IllegalStateException.
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
            ChildAdded(child);
        }

        public void RemoveView(View view)
        {
            if (!children.Contains(view))
                return;
            ChildRemoving(view);
            children.Remove(view);
            view.Parent = null;
            ChildRemoved(view);
        }
    }
}
