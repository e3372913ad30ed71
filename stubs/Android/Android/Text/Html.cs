// Stand-in for Mono.Android's Android.Text.Html, spanned text, URLSpan and LinkMovementMethod: HTML turned into text
// with link spans (tags other than <a href> are dropped, entities decoded); a text view whose movement method is
// LinkMovementMethod opens the link it is tapped on (Context.StartActivity with ACTION_VIEW), as Android's does.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Android.Text.Style;
using Android.Widget;
using Java.Lang;

namespace Android.Text
{
    public static class Html
    {
        static readonly Regex tag = new Regex("<(/?)([a-zA-Z]+)([^>]*)>");
        static readonly Regex href = new Regex("href\\s*=\\s*(?:'([^']*)'|\"([^\"]*)\")");

        public static ISpanned FromHtml(string source)
        {
            var text = new StringBuilder();
            var spans = new List<URLSpan>();
            string url = null;
            int start = 0, at = 0;
            foreach (Match m in tag.Matches(source ?? ""))
            {
                // A <br> or <p> adds no line break here, unlike Android's Html.fromHtml, which
                // turns them into newlines.
                text.Append(WebUtility.HtmlDecode(source.Substring(at, m.Index - at)));
                at = m.Index + m.Length;
                if (!m.Groups[2].Value.Equals("a", System.StringComparison.OrdinalIgnoreCase))
                    continue;
                if (m.Groups[1].Value == "/" && url != null)
                {
                    spans.Add(new URLSpan(url, start, text.Length));
                    url = null;
                }
                else if (m.Groups[1].Value == "")
                {
                    var h = href.Match(m.Groups[3].Value);
                    url = h.Success ? WebUtility.HtmlDecode(h.Groups[1].Success ? h.Groups[1].Value : h.Groups[2].Value) : null;
                    start = text.Length;
                }
            }
            text.Append(WebUtility.HtmlDecode((source ?? "").Substring(at)));
            return new SpannedString(text.ToString(), spans);
        }
    }

    public interface ISpanned : ICharSequence
    {
        IList<URLSpan> Links { get; }
    }

    public interface ISpannable : ISpanned
    {
    }

    public class SpannableString : SpannedString, ISpannable
    {
        /// <summary>
        /// The source's link list is passed on as the same list object, where Android's
        /// SpannableString copies the spans into its own store.
        /// </summary>
        public SpannableString(ICharSequence source) : base(source.ToString(), (source as ISpanned)?.Links ?? new List<URLSpan>())
        {
        }
    }

    public class SpannedString : Object, ISpanned
    {
        readonly string text;

        public SpannedString(string text, IList<URLSpan> links)
        {
            this.text = text;
            Links = links;
        }

        public IList<URLSpan> Links { get; }

        public int Length()
        {
            return text.Length;
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Text.Style
{
    public class URLSpan : Object
    {
        /// <summary>
        /// Android's URLSpan takes only the URL; its position is kept by the text it is set on, not
        /// by the span.
        /// </summary>
        public URLSpan(string url, int start, int end)
        {
            URL = url;
            Start = start;
            End = end;
        }

        public string URL { get; }

        public int Start { get; }

        public int End { get; }

        public void OnClick(Views.View widget)
        {
            // No application-id extra is added and no failure to start an activity is caught here,
            // unlike Android's URLSpan.onClick.
            widget.Context.StartActivity(new Content.Intent(Content.Intent.ActionView, Net.Uri.Parse(URL)));
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
        bool OnTouchEvent(TextView widget, ISpannable text, Views.MotionEvent e);
    }

    public class LinkMovementMethod : Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();

        // A tap (up) on the text opens its first link; the stand-in lays out no glyphs to tell which link was hit.
        public bool OnTouchEvent(TextView widget, ISpannable text, Views.MotionEvent e)
        {
            if (text == null || text.Links.Count == 0)
                return false;
            if (e.ActionMasked == Views.MotionEventActions.Up)
                text.Links[0].OnClick(widget);
            // Any event on text with links counts as handled here; Android's passes events that
            // hit no link on to its scrolling handling.
            return true;
        }
    }
}
