// Stand-in for Mono.Android's Android.Widget buttons that keep a checked state: CompoundButton (a tap toggles it),
// RadioButton (a tap only checks it), Switch (with its on and off texts), and RadioGroup, which keeps one of its radio
// buttons checked, gives each child without an id one, and tells of the checked id as Android's does (also, on check,
// of the id being unchecked), in a LinearLayout that lays its children out in a row or a column.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        internal virtual void OnClick()
        {
        }

        /// <summary>
        /// Every up clicks here, even when the finger has slid off the button first; Android clicks
        /// only if the finger is still over the view when it lifts.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.ActionMasked == MotionEventActions.Up)
                OnClick();
            return true;
        }
    }

    public class CompoundButton : Button
    {
        internal const int StateChecked = 16842912;
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                // The group's widget handler runs before CheckedChange here, whereas Android tells
                // its public listener first; this stub also lacks Android's guard that silences a
                // nested change made from inside a handler.
                WidgetCheckedChange?.Invoke(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        internal override int[] DrawableState
        {
            get { return isChecked ? new[] { StateChecked } : new int[0]; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal event Action<CompoundButton, bool> WidgetCheckedChange;

        // Android only draws the drawable.
        public void SetButtonDrawable(Drawable drawable)
        {
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        internal override void OnClick()
        {
            Toggle();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public string TextOn { get; set; } = "ON";

        public string TextOff { get; set; } = "OFF";
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        protected override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            OnLayout(false, Left, Top, Right, Bottom);
        }

        // The stand-in measures no text: the children share the layout's length equally.
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int count = ChildCount;
            for (int i = 0; i < count; i++)
            {
                if (Orientation == Orientation.Horizontal)
                    GetChildAt(i).Layout((r - l) * i / count, 0, (r - l) * (i + 1) / count, b - t);
                else
                    GetChildAt(i).Layout(0, (b - t) * i / count, r - l, (b - t) * (i + 1) / count);
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        int checkedId = NoId;
        bool protectFromCheckedChange;

        public RadioGroup(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// The attributes are ignored here; Android reads the orientation and the initially checked
        /// button from them.
        /// </summary>
        public RadioGroup(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public int CheckedRadioButtonId
        {
            get { return checkedId; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Check(int id)
        {
            if (id != NoId && id == checkedId)
                return;
            if (checkedId != NoId)
                SetCheckedStateForView(checkedId, false);
            if (id != NoId)
                SetCheckedStateForView(id, true);
            SetCheckedId(id);
        }

        protected override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            // Every child without an id gets one here, whereas Android's RadioGroup gives
            // generated ids only to radio buttons.
            if (child.Id == NoId)
                child.Id = GenerateViewId();
            var button = child as RadioButton;
            if (button == null)
                return;
            button.WidgetCheckedChange += OnButtonCheckedChange;
            if (button.Checked)
            {
                protectFromCheckedChange = true;
                if (checkedId != NoId)
                    SetCheckedStateForView(checkedId, false);
                protectFromCheckedChange = false;
                SetCheckedId(button.Id);
            }
        }

        protected override void OnViewRemoved(View child)
        {
            if (child is RadioButton button)
                button.WidgetCheckedChange -= OnButtonCheckedChange;
            base.OnViewRemoved(child);
        }

        void OnButtonCheckedChange(CompoundButton button, bool isChecked)
        {
            if (protectFromCheckedChange)
                return;
            protectFromCheckedChange = true;
            if (checkedId != NoId)
                SetCheckedStateForView(checkedId, false);
            protectFromCheckedChange = false;
            SetCheckedId(button.Id);
        }

        void SetCheckedStateForView(int viewId, bool isChecked)
        {
            if (FindViewById(viewId) is RadioButton button)
                button.Checked = isChecked;
        }

        void SetCheckedId(int id)
        {
            checkedId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }
}
