// Stand-in for Xamarin.Forms.Platform.Android's EntryRenderer, EntryRendererBase and FormsEditText: an Entry shown as
// an EditText made in OnElementChanged. Text passes both ways (the EditText's filters apply to text the Entry is
// given, as Android's setText does); the placeholder is the hint.
using System.ComponentModel;
using Android.Content;
using ATextChangedEventArgs = Android.Text.TextChangedEventArgs;
using Android.Widget;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Xamarin.Forms.Platform.Android.EntryRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : AView
    {
        protected EntryRendererBase(Context context) : base(context)
        {
        }

        protected EntryRendererBase()
        {
        }

        protected abstract EditText EditText { get; }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                SetNativeControl(CreateNativeControl());
                EditText.TextChanged += OnNativeTextChanged;
            }
            EditText.Hint = Element.Placeholder;
            EditText.Text = Element.Text;
        }

        /// <summary>
        /// Only Text and Placeholder reach the EditText here. Xamarin.Forms' renderer also applies
        /// properties such as IsPassword, Keyboard, TextColor and MaxLength.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName && EditText.Text != (Element.Text ?? ""))
                EditText.Text = Element.Text;
            else if (e.PropertyName == Entry.PlaceholderProperty.PropertyName)
                EditText.Hint = Element.Placeholder;
            base.OnElementPropertyChanged(sender, e);
        }

        void OnNativeTextChanged(object sender, ATextChangedEventArgs e)
        {
            if (Element != null && (Element.Text ?? "") != e.Text)
                ((IElementController)Element).SetValueFromRenderer(Entry.TextProperty, e.Text);
        }
    }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        public EntryRenderer()
        {
        }

        protected override EditText EditText
        {
            get { return Control; }
        }

        protected override FormsEditText CreateNativeControl()
        {
            return new FormsEditText(Context);
        }
    }
}
