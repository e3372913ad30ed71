// Stand-in for Mono.Android's Android.Widget.TextView and EditText: a view that shows text (and, for EditText, takes
// it). Text set on it passes its input filters first and is then reported, as Android's setText does.
using System;
using Android.Content;
using Android.Text;

namespace Android.Widget
{
    public partial class TextView : Views.View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                foreach (var filter in filters)
                    value = filter.Filter(value, 0, value.Length, "", 0, 0) ?? value;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(value));
            }
        }

        public string Hint { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetFilters(IInputFilter[] filters)
        {
            this.filters = filters;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }
}
