// Stand-in for Mono.Android's Android.Net.Uri: a URI string.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string uri;

        Uri(string uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// A null string is kept here and given back by ToString, unlike Android, whose Uri.parse
        /// throws on null.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        }

        public override string ToString()
        {
            return uri;
        }
    }
}
