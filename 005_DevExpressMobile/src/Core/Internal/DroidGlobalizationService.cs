/*
 * Exposes the calling thread's culture and UI culture as read-write properties, and builds a .NET
 * CultureInfo from the Android default locale. The getters and setters act only on
 * Thread.CurrentThread, so a change does not reach other threads.
 */
using System;
using System.Globalization;
using Java.Util;
using System.Threading;
namespace DevExpress.Mobile.Core.Internal
{
    public class DroidGlobalizationService : IGlobalizationService
    {
        public System.Globalization.CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
            set { Thread.CurrentThread.CurrentCulture = value; }
        }

        public CultureInfo CurrentUICulture {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set {
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }

        public CultureInfo CurrentOSCulture
        {
            get
            {
                Locale local = Locale.Default;
                // Java locale strings use underscores, as in "en_US", while CultureInfo expects
                // hyphens, as in "en-US".
                string name = local.ToString().Replace("_", "-");
                return new CultureInfo(name);
            }
        }
    }
}
