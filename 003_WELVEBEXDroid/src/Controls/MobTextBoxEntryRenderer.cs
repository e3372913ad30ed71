/*
 * Renders a MobTextBoxEntry as an Android text field with an underline in the element's LineColor
 * (gray when none is available) and caps its length at MaxTextLength. When the native control
 * exists, OnElementChanged builds the underline drawable, stores it in border and hooks the focus
 * handler. Focus changes then restroke the line at 2 px when focused and 1 px otherwise, and a
 * LineColor change restrokes it at 2 px.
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

[assembly: ExportRenderer(typeof(WELVEBEX.Controls.MobTextBoxEntry), typeof(MobTextBoxEntryRenderer))]
namespace WELVEBEX.Droid.Controls
{
    public class MobTextBoxEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Outline drawable shared by the creation, focus and property-change handlers; restroking
        /// it changes the visible background.
        /// </summary>
        GradientDrawable border;
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {

            base.OnElementChanged(e);
            if (Control != null)
            {
                // Padding is 30 px on every side, with start and end following the layout
                // direction.
                Control.SetPaddingRelative(30, 30, 30, 30);
                var lineColor = GetLineColor();
                border = new GradientDrawable();
                border.SetStroke(1, lineColor);
                border.SetGradientType(GradientType.LinearGradient);
                LayerDrawable background = new LayerDrawable(new Drawable[] { border });
                // Insets of -2 on left, top and right push those stroke edges 2 px outside the
                // view, where they are clipped, while 2 on the bottom keeps the bottom edge
                // inside, so only an underline shows.
                background.SetLayerInset(0, -2, -2, -2, 2);
                Control.SetBackground(background);
                // Removing before adding keeps a single subscription if this runs again for the
                // same control.
                Control.FocusChange -= new System.EventHandler<Android.Views.View.FocusChangeEventArgs>(Control_FocusChange);
                Control.FocusChange += new System.EventHandler<Android.Views.View.FocusChangeEventArgs>(Control_FocusChange);
                MobTextBoxEntry view = (MobTextBoxEntry)Element;
                if (Element != null)
                {
                    this.SetMaxLength(view);
                }
            }
        }
        private void SetMaxLength(MobTextBoxEntry view)
        {
            // SetFilters replaces any existing filters; the length filter drops characters beyond
            // MaxTextLength.
            Control.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(view.MaxTextLength) });
        }
        void Control_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            var lineColor = GetLineColor();
            if (e.HasFocus)
            {
                border.SetStroke(2, lineColor);
            }
            else
            {
                border.SetStroke(1, lineColor);
            }
        }
        private Android.Graphics.Color GetLineColor()
        {
            var color = Xamarin.Forms.Color.Gray.ToAndroid();
            if (Element != null && Element is MobTextBoxEntry)
            {
                color = (Element as MobTextBoxEntry).LineColor.ToAndroid();
            }
            return color;
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A color change always uses width 2, whatever the current focus.
            if (e.PropertyName == MobTextBox.LineColorProperty.PropertyName)
            {
                var color = GetLineColor();
                border.SetStroke(2, color);
            }
        }
    }
}
