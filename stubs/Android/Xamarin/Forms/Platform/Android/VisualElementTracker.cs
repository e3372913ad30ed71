// Stand-in for Xamarin.Forms.Platform.Android's VisualElementTracker: a renderer's native view follows its element,
// taking the element's bounds (points, in its parent) as its frame in pixels and its visibility.
using System;
using System.ComponentModel;
using Android.Views;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    sealed class VisualElementTracker : IDisposable
    {
        readonly AView view;
        readonly VisualElement element;

        public VisualElementTracker(AView view, VisualElement element)
        {
            this.view = view;
            this.element = element;
            element.PropertyChanged += OnPropertyChanged;
            UpdateLayout();
            UpdateIsVisible();
        }

        /// <summary>
        /// The Xamarin.Forms tracker also applies Opacity, Rotation, Scale, TranslationX and
        /// TranslationY, and the anchor; this stub follows only the bounds and IsVisible.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.XProperty.PropertyName || e.PropertyName == VisualElement.YProperty.PropertyName
                || e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
                UpdateLayout();
            else if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                UpdateIsVisible();
        }

        void UpdateLayout()
        {
            var bounds = element.Bounds;
            if (bounds.Width < 0 || bounds.Height < 0)
                return;
            float density = view.Resources.DisplayMetrics.Density;
            view.Layout((int)Math.Round(bounds.X * density), (int)Math.Round(bounds.Y * density),
                (int)Math.Round(bounds.Right * density), (int)Math.Round(bounds.Bottom * density));
        }

        void UpdateIsVisible()
        {
            view.Visibility = element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;
        }

        public void Dispose()
        {
            element.PropertyChanged -= OnPropertyChanged;
        }
    }
}
