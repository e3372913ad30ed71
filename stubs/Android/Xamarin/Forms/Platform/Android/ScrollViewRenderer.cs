// Stand-in for Xamarin.Forms.Platform.Android's ScrollViewRenderer: a ScrollView shown as a native scroll view whose
// one child is the renderer of the ScrollView's content. Android 5 to 9's ScrollViewRenderer was an
// android.widget.ScrollView, whose touch scrolling goes through OverScrollBy; this one is too.
using System;
using System.ComponentModel;
using Android.Content;
using AScrollView = Android.Widget.ScrollView;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(Xamarin.Forms.Platform.Android.ScrollViewRenderer))]
namespace Xamarin.Forms.Platform.Android
{
    public class ScrollViewRenderer : AScrollView, IVisualElementRenderer
    {
        VisualElementTracker tracker;
        IVisualElementRenderer content;

        public ScrollViewRenderer(Context context) : base(context)
        {
        }

        public ScrollViewRenderer() : this(Forms.Context)
        {
        }

        public VisualElement Element { get; private set; }

        AView IVisualElementRenderer.View
        {
            get { return this; }
        }

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        public event EventHandler<PropertyChangedEventArgs> ElementPropertyChanged;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = element;
            if (oldElement != null)
                oldElement.PropertyChanged -= HandlePropertyChanged;
            tracker?.Dispose();
            tracker = null;
            if (element != null)
            {
                element.PropertyChanged += HandlePropertyChanged;
                UpdateContent();
                tracker = new VisualElementTracker(this, element);
            }
            OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
        {
            ElementChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Only Content changes are acted on. Xamarin.Forms' renderer also handles ScrollToAsync
        /// requests, the scroll orientation and scroll bar visibility.
        /// </summary>
        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScrollView.Content))
                UpdateContent();
            ElementPropertyChanged?.Invoke(this, e);
        }

        void UpdateContent()
        {
            if (content != null)
            {
                RemoveView(content.View);
                content.Dispose();
                content = null;
            }
            var view = ((ScrollView)Element).Content;
            if (view == null)
                return;
            content = Platform.GetRenderer(view) ?? Platform.CreateRendererWithContext(view, Context);
            AddView(content.View);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                tracker?.Dispose();
                Element.PropertyChanged -= HandlePropertyChanged;
                if (content != null)
                {
                    RemoveView(content.View);
                    content.Dispose();
                    content = null;
                }
                if (Platform.GetRenderer(Element) == this)
                    Platform.SetRenderer(Element, null);
            }
            base.Dispose(disposing);
        }
    }
}
