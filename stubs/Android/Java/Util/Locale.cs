// Stand-in for Mono.Android's Java.Util.Locale: the device's language and country as Java writes them ("de_DE",
// "sr_RS_#Latn"). The default is the machine's culture; settable, as a test picks a device.
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Lang.Object
    {
        static Locale defaultLocale;
        readonly string name;

        public Locale(string name)
        {
            this.name = name;
        }

        public static Locale Default
        {
            get { return defaultLocale ?? (defaultLocale = new Locale(CultureInfo.CurrentCulture.Name.Replace('-', '_'))); }
            set { defaultLocale = value; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
