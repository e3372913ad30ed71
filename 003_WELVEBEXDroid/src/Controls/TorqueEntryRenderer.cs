/*
 * Renders a TorqueEntry as an Android text field with no padding, an underline in its LineColor
 * (gray when none is available) and text capped at MaxTextLength. OnElementChanged builds the
 * underline and sets its width once, 2 px if the control already has focus and 1 px otherwise. No
 * focus event is hooked, so the width changes afterward only when LineColor changes and restrokes
 * it at 2 px.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using WELVEBEX.Controls;
using WELVEBEX.Droid.Controls;
using WELVEBEX.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(WELVEBEX.Controls.TorqueEntry), typeof(TorqueEntryRenderer))]
namespace WELVEBEX.Droid.Controls
{
    public class TorqueEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Underline drawable created in OnElementChanged and restroked on LineColor changes.
        /// </summary>
        GradientDrawable border;
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {

            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.SetPaddingRelative(0, 0, 0, 0);
                var lineColor = GetLineColor();
                border = new GradientDrawable();
                border.SetStroke(1, lineColor);
                border.SetGradientType(GradientType.LinearGradient);
                LayerDrawable background = new LayerDrawable(new Drawable[] { border });
                // The -2 insets on left, top and right push those edges outside the view where
                // they are clipped, and the inset of 2 keeps the bottom line visible.
                background.SetLayerInset(0, -2, -2, -2, 2);
                Control.SetBackground(background);
                TorqueEntry view = (TorqueEntry)Element;
                if (Element != null)
                {
                    this.SetMaxLength(view);
                    // Focus is read only at this moment, so the width reflects the state when the
                    // renderer attaches.
                    if (Control.HasFocus)
                    {
                        border.SetStroke(2, lineColor);
                    }
                    else
                    {
                        border.SetStroke(1, lineColor);
                    }
                }
            }
        }
        private void SetMaxLength(TorqueEntry view)
        {
            // Replaces any existing input filters with one that rejects characters past
            // MaxTextLength.
            Control.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(view.MaxTextLength) });
        }
        private Android.Graphics.Color GetLineColor()
        {
            var color = Xamarin.Forms.Color.Gray.ToAndroid();
            if (Element != null && Element is TorqueEntry)
            {
                color = (Element as TorqueEntry).LineColor.ToAndroid();
            }
            return color;
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == TorqueEntry.LineColorProperty.PropertyName)
            {
                var color = GetLineColor();
                // Width 2 is applied here regardless of whether the field has focus.
                border.SetStroke(2, color);
            }
        }
    }
}
