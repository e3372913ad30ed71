// Stand-in for Xamarin.Forms.Platform.Android's Platform: what the activity shows. When a page shows (the main page,
// a modal page, the current page of a NavigationPage) it gets its renderer and every element on it the registered one
// (SetElement; the renderers package their children), its native view joins the activity's window (DecorView), and it
// is laid out to the screen. The platform keeps the modal pages, sends Appearing and Disappearing (once the activity's
// window is up, after its first OnResume), and tells the activity each page it changes to.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform : INavigation, IDisposable
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer",
            typeof(IVisualElementRenderer), typeof(Platform), default(IVisualElementRenderer),
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                if (bindable is VisualElement view)
                    view.IsPlatformEnabled = newvalue != null;
            });

        readonly Context context;
        readonly List<Page> modals = new List<Page>();
        List<Page> shown = new List<Page>();
        Page root;
        bool attached, updating, changedAgain;

        internal Platform(Context context)
        {
            this.context = context;
        }

        internal event Action<Page> PageChanged;

        internal Page CurrentPage
        {
            get
            {
                var pages = shown;
                return pages.Count > 0 ? pages[pages.Count - 1] : null;
            }
        }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable)
        {
            return (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        }

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
        {
            bindable.SetValue(RendererProperty, value);
        }

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context)
                ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            SetRenderer(element, renderer);
            return renderer;
        }

        // The size a native view asks for when it wraps its content: its text at about half an em a character,
        // wrapped to the width it is offered.
        internal static SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var textProperty = view.GetType().GetProperty("Text");
            if (textProperty == null)
                return new SizeRequest(Size.Zero);
            var text = textProperty.GetValue(view) as string ?? "";
            var fontSize = view.GetType().GetProperty("FontSize")?.GetValue(view) as double? ?? 14;
            double width = text.Length * fontSize / 2, lines = 1;
            if (width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            return new SizeRequest(new Size(width, lines * fontSize * 1.2));
        }

        internal void SetPage(Page page)
        {
            root = page;
            Application.Current.NavigationProxy.Inner = this;
            Show(page);
        }

        void Show(Page page)
        {
            if (GetRenderer(page) == null)
                CreateRendererWithContext(page, context);
            (context as Activity)?.Window.DecorView.AddView(GetRenderer(page).View);
            UpdateShown();
        }

        // A page that goes leaves the activity's window, then loses its renderer.
        static void Remove(Page page)
        {
            var renderer = GetRenderer(page);
            renderer?.View.Parent?.RemoveView(renderer.View);
            renderer?.Dispose();
        }

        void UpdateShown()
        {
            if (updating)
            {
                changedAgain = true;
                return;
            }
            updating = true;
            try
            {
                do
                {
                    changedAgain = false;
                    var chain = new List<Page>();
                    for (var page = modals.Count > 0 ? modals[modals.Count - 1] : root; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                        chain.Add(page);
                    var old = CurrentPage;
                    for (int i = shown.Count - 1; i >= 0; i--)
                    {
                        if (chain.Contains(shown[i]))
                            continue;
                        shown[i].PropertyChanged -= OnShownPagePropertyChanged;
                        if (attached)
                            ((IPageController)shown[i]).SendDisappearing();
                    }
                    foreach (var page in chain)
                    {
                        if (shown.Contains(page))
                            continue;
                        page.PropertyChanged += OnShownPagePropertyChanged;
                        if (attached)
                            ((IPageController)page).SendAppearing();
                    }
                    shown = chain;
                    if (CurrentPage == old)
                        continue;
                    if (chain.Count > 0)
                    {
                        var metrics = context.Resources.DisplayMetrics;
                        // The page is laid out to the whole display, including the status and
                        // navigation bars. Xamarin.Forms lays it out to the size its container
                        // view is given.
                        chain[0].Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
                        chain[0].ForceLayout();
                    }
                    PageChanged?.Invoke(CurrentPage);
                }
                while (changedAgain);
            }
            finally
            {
                updating = false;
            }
        }

        // The activity's window shows the platform's views from the first OnResume on: the shown pages appear.
        internal void Attach()
        {
            if (attached)
                return;
            attached = true;
            foreach (var page in shown)
                ((IPageController)page).SendAppearing();
        }

        void OnShownPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
                UpdateShown();
        }

        public void Dispose()
        {
            var pages = shown;
            shown = new List<Page>();
            for (int i = pages.Count - 1; i >= 0; i--)
            {
                pages[i].PropertyChanged -= OnShownPagePropertyChanged;
                if (attached)
                    ((IPageController)pages[i]).SendDisappearing();
            }
            foreach (var modal in modals)
                Remove(modal);
            modals.Clear();
            if (root != null)
                Remove(root);
            root = null;
        }

        IReadOnlyList<Page> INavigation.ModalStack
        {
            get { return modals; }
        }

        IReadOnlyList<Page> INavigation.NavigationStack
        {
            get { return new List<Page>(); }
        }

        Task INavigation.PushModalAsync(Page modal)
        {
            return ((INavigation)this).PushModalAsync(modal, true);
        }

        /// <summary>
        /// The animated flag is ignored, so the modal shows at once and the task is already
        /// complete. Xamarin.Forms slides the modal in when animated is true.
        /// </summary>
        Task INavigation.PushModalAsync(Page modal, bool animated)
        {
            modals.Add(modal);
            Show(modal);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync()
        {
            return ((INavigation)this).PopModalAsync(true);
        }

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            var modal = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            UpdateShown();
            Remove(modal);
            return Task.FromResult(modal);
        }

        void INavigation.InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        Task<Page> INavigation.PopAsync()
        {
            return ((INavigation)this).PopAsync(true);
        }

        Task<Page> INavigation.PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        Task INavigation.PopToRootAsync()
        {
            return ((INavigation)this).PopToRootAsync(true);
        }

        Task INavigation.PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        Task INavigation.PushAsync(Page root)
        {
            return ((INavigation)this).PushAsync(root, true);
        }

        Task INavigation.PushAsync(Page root, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        void INavigation.RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }
    }
}
