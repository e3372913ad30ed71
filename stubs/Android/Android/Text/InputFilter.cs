// Stand-in for Mono.Android's Android.Text input filters: a filter sees the text about to replace dest[dstart, dend)
// and returns what to put instead, or null to keep it. The length filter cuts the text to its maximum, as Android's does.
using System;

namespace Android.Text
{
    public interface IInputFilter
    {
        string Filter(string source, int start, int end, string dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int max;

        public InputFilterLengthFilter(int max)
        {
            this.max = max;
        }

        public string Filter(string source, int start, int end, string dest, int dstart, int dend)
        {
            int keep = max - (dest.Length - (dend - dstart));
            if (keep <= 0)
                return "";
            if (keep >= end - start)
                return null;
            return source.Substring(start, keep);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
