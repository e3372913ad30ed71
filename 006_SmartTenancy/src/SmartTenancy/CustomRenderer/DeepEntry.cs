/*
 * Entry that starts with white text on a near-black background. It adds two bindable properties,
 * an entry size that defaults to 175 and a text size that defaults to 30. This class only stores
 * them, and nothing here applies them to the control's layout or font.
 */
using SmartTenancy.CustomRenderer;
using Xamarin.Forms;

namespace SmartTenancy.CustomRenderer
{
    public class DeepEntry : Entry
    {

        public DeepEntry()
            : base()
        {
            this.TextColor = Color.FromHex("#ffffffff");
            this.BackgroundColor = Color.FromHex("#ff151515");
        }

        #region Properties

        protected static readonly int DefaultEntrySize = 175;

        protected static readonly float DefaultTextSize = 30f;

        /// <summary>
        /// Uses two-way binding, so a change made on the control flows back to a bound source as
        /// well as the reverse.
        /// </summary>
        public static readonly BindableProperty EntrySizeProperty = BindableProperty.Create<DeepEntry, int>(p => p.EntrySize, DefaultEntrySize, BindingMode.TwoWay);

        public int EntrySize
        {
            get { return (int)GetValue(EntrySizeProperty); }
            set { SetValue(EntrySizeProperty, value); }
        }

        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create<DeepEntry, float>(p => p.TextSize, DefaultTextSize, BindingMode.TwoWay);

        public float TextSize
        {
            get { return (float)GetValue(TextSizeProperty); }
            set { SetValue(TextSizeProperty, value); }
        }

        #endregion
    }
}
