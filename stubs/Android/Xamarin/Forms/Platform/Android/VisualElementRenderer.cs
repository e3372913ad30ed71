// Stand-in for Xamarin.Forms.Platform.Android's renderer bases: IVisualElementRenderer, ElementChangedEventArgs,
// VisualElementRenderer<TElement> (a native view group for one Forms element: SetElement raises OnElementChanged, the
// element's property changes reach OnElementPropertyChanged, and, with AutoPackage, each child element gets its own
// renderer as it comes and loses it as it goes), DefaultRenderer (for elements with no registered renderer) and
// ViewRenderer<TView, TNativeView> (with the native Control, which fills the renderer, focus passed both ways).
using System;
using System.ComponentModel;
using Android.Content;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The Xamarin.Forms interface also has members such as Tracker, ViewGroup, GetDesiredSize,
    /// SetLabelFor and UpdateLayout; this stub has none of them.
    /// </summary>
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        event EventHandler<PropertyChangedEventArgs> ElementPropertyChanged;

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }

        public TElement OldElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        VisualElementTracker tracker;
        TElement packaged;
        bool disposed;

        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        protected VisualElementRenderer() : this(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        protected bool AutoPackage { get; set; } = true;

        VisualElement IVisualElementRenderer.Element
        {
            get { return Element; }
        }

        AView IVisualElementRenderer.View
        {
            get { return this; }
        }

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        public event EventHandler<PropertyChangedEventArgs> ElementPropertyChanged;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TElement)element);
        }

        /// <summary>
        /// A null element here detaches the old one and drops the tracker, while Xamarin.Forms
        /// throws ArgumentNullException for a null element.
        /// </summary>
        public void SetElement(TElement element)
        {
            var oldElement = Element;
            Element = element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                oldElement.FocusChangeRequested -= OnFocusChangeRequested;
            }
            Unpackage();
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                element.FocusChangeRequested += OnFocusChangeRequested;
                if (AutoPackage)
                    Package(element);
            }
            tracker?.Dispose();
            tracker = element == null ? null : new VisualElementTracker(this, element);
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, new VisualElementChangedEventArgs(e.OldElement, e.NewElement));
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ElementPropertyChanged?.Invoke(this, e);
        }

        internal virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (e.Focus)
            {
                e.Result = RequestFocus();
                return;
            }
            ClearFocus();
            e.Result = true;
        }

        void Package(TElement element)
        {
            packaged = element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                OnChildAdded(element, new ElementEventArgs(child));
            element.ChildAdded += OnChildAdded;
            element.ChildRemoved += OnChildRemoved;
        }

        void Unpackage()
        {
            if (packaged == null)
                return;
            packaged.ChildAdded -= OnChildAdded;
            packaged.ChildRemoved -= OnChildRemoved;
            foreach (var child in ((IElementController)packaged).LogicalChildren)
                OnChildRemoved(packaged, new ElementEventArgs(child));
            packaged = null;
        }

        void OnChildAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement view)
                AddView((Platform.GetRenderer(view) ?? Platform.CreateRendererWithContext(view, Context)).View);
        }

        void OnChildRemoved(object sender, ElementEventArgs e)
        {
            if (!(e.Element is VisualElement view) || !(Platform.GetRenderer(view) is IVisualElementRenderer renderer))
                return;
            RemoveView(renderer.View);
            renderer.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                tracker?.Dispose();
                Unpackage();
                if (Element != null)
                {
                    Element.PropertyChanged -= OnElementPropertyChanged;
                    Element.FocusChangeRequested -= OnFocusChangeRequested;
                    if (Platform.GetRenderer(Element) == this)
                        Platform.SetRenderer(Element, null);
                }
            }
            base.Dispose(disposing);
        }
    }

    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// Unlike the Xamarin.Forms ViewRenderer, this stub does not carry the element's IsEnabled over
    /// to Control when it changes.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        protected ViewRenderer()
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default(TNativeView);
        }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                Control.FocusChange -= OnNativeFocusChange;
                RemoveView(Control);
            }
            Control = control;
            Control.FocusChange += OnNativeFocusChange;
            AddView(control);
        }

        /// <summary>
        /// Xamarin.Forms measures the control with exact specs of the new size before laying it
        /// out; this stub only calls Layout.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            Control?.Layout(0, 0, r - l, b - t);
        }

        void OnNativeFocusChange(object sender, AView.FocusChangeEventArgs e)
        {
            ((IElementController)Element)?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus);
        }

        internal override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (Control == null)
                return;
            e.Result = true;
            if (e.Focus)
                Control.RequestFocus();
            else
                Control.ClearFocus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null)
            {
                Control.FocusChange -= OnNativeFocusChange;
                Control.Dispose();
                Control = null;
            }
            base.Dispose(disposing);
        }
    }
}
