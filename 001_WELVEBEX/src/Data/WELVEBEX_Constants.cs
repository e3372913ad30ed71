/*
 * Shared static image sources and unit conversion constants. Each ImageSource is created once,
 * when the class is first used, and is then reused by every consumer. The nested Units classes
 * pair metric and imperial unit labels with multiplication factors for converting in both
 * directions.
 */
namespace WELVEBEX.Data
{
    public static class StaticImageManager
    {
        public static Xamarin.Forms.ImageSource ImageOk = Xamarin.Forms.ImageSource.FromFile("approveIconTableFull_32.png");
        public static Xamarin.Forms.ImageSource ImageNotOk = Xamarin.Forms.ImageSource.FromFile("rejectIconTableFull_32.png");
        public static Xamarin.Forms.ImageSource ImageCommentOnly = Xamarin.Forms.ImageSource.FromFile("commentIconTableFull_32.png");
        public static Xamarin.Forms.ImageSource ImageInfo = Xamarin.Forms.ImageSource.FromFile("infoIcon.png");
        public static Xamarin.Forms.ImageSource ImageEdit = Xamarin.Forms.ImageSource.FromFile("editIcon.png");
        public static Xamarin.Forms.ImageSource ImageArrow = Xamarin.Forms.ImageSource.FromFile("arrowrightIcon.png");
        public static Xamarin.Forms.ImageSource ImageComment = Xamarin.Forms.ImageSource.FromFile("commentIcon.png");
        public static Xamarin.Forms.ImageSource ImageNoRecords = Xamarin.Forms.ImageSource.FromFile("noRecords.png");
        public static Xamarin.Forms.ImageSource ImageArrowleftIcon = Xamarin.Forms.ImageSource.FromFile("arrowlefticon.png");
        public static Xamarin.Forms.ImageSource ImageArrowRightIcon = Xamarin.Forms.ImageSource.FromFile("darkArrowrightIcon.png");
        public static Xamarin.Forms.ImageSource ImageEditBlue = Xamarin.Forms.ImageSource.FromFile("editIcon_blue.png");
        /// <summary>
        /// Unlike its neighbors this field is a string: the FileImageSource is converted implicitly
        /// to its file name.
        /// </summary>
        public static string ImageCalendar = (Xamarin.Forms.FileImageSource)Xamarin.Forms.ImageSource.FromFile("calendarIcon.png");
        public static Xamarin.Forms.ImageSource ImageLogin = Xamarin.Forms.ImageSource.FromFile("login_icon.png");
    }

    public static class Units
    {
        public static class Torque
        {
            public static string UnitMetric = "Nm";
            public static string UnitImperial = "ftlb";

            /// <summary>
            /// Multiply an imperial value by ToMetricCoefficient to get metric, and a metric value
            /// by ToImperialCoefficient to get imperial; 10 ftlb gives 13.5582 Nm.
            /// </summary>
            public static double ToMetricCoefficient = 1.35582;
            public static double ToImperialCoefficient = 0.73756;
        }

        public static class FinalDiameter
        {
            public static string UnitMetric = "mm";
            public static string UnitImperial = "in";

            /// <summary>
            /// 2 in times 25.4 gives 50.8 mm; 0.03937 is only approximately the reciprocal, so a
            /// round trip loses a little precision.
            /// </summary>
            public static double ToMetricCoefficient = 25.4;
            public static double ToImperialCoefficient = 0.03937;
        }

        public static class Pressure
        {
            public static string UnitMetric = "MPa";
            public static string UnitImperial = "ksi";

            /// <summary>
            /// 100 MPa times 0.145038 gives 14.5038 ksi.
            /// </summary>
            public static double ToMetricCoefficient = 6.89476;
            public static double ToImperialCoefficient = 0.145038;
        }
    }
}
