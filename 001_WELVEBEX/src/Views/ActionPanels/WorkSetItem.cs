/*
 * Builds the view of one work set row: a DataSetCell view on top, then captioned count lines bound
 * to the row's WorkSetViewModel. Whether the inspector line exists is fixed when the item is
 * built. The photos line and the background instead follow this item's own bindable properties,
 * not the view model.
 */
using WELVEBEX.Controls;
using WELVEBEX.ViewModel;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.Views.ActionPanels
{
    /// <summary>
    /// One work set of the upload list (bound to a WorkSetViewModel): site, job, crimp count, dates,
    /// the warning of a work set without a cloud job, and its photos. Inspectors also see how many
    /// crimps they inspected.
    /// </summary>
    public class WorkSetItem : ContentView
    {
        /// <summary>
        /// The callback runs only when the value changes, so an item never selected keeps its
        /// default background rather than #eee.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(WorkSetItem), false,
            propertyChanged: (bindable, oldValue, newValue) => ((WorkSetItem)bindable).BackgroundColor = (bool)newValue ? Color.LightGray : Color.FromHex("#eee"));
        public static readonly BindableProperty IsWarningDisplayedProperty = BindableProperty.Create(nameof(IsWarningDisplayed), typeof(bool), typeof(WorkSetItem), false);
        public static readonly BindableProperty ArePhotosDisplayedProperty = BindableProperty.Create(nameof(ArePhotosDisplayed), typeof(bool), typeof(WorkSetItem), false);

        public WorkSetItem(bool isInspector)
        {
            var layout = new StackLayout { Spacing = 0, Children = { new DataSetCell().View } };
            if (isInspector)
                layout.Children.Add(Line("lblToUploadCount", "CrimpToUploadCount"));
            var photos = Line("lblPhotos", "PhotosCount");
            // The source is this item, not the binding context, so the photos line stays hidden
            // until ArePhotosDisplayed is set to true.
            photos.SetBinding(IsVisibleProperty, new Binding(nameof(ArePhotosDisplayed), source: this));
            layout.Children.Add(photos);
            Content = layout;
        }

        static Label Line(string caption, string path)
        {
            var label = new Label { FontSize = 13, Margin = new Thickness(8, 0) };
            // The caption is looked up once, when the label is made; with a caption "Photos" and
            // PhotosCount 3 the text reads "Photos 3".
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: CrossLocalization.Current[caption] + " {0}"));
            return label;
        }

        /// <summary>
        /// The id of the bound work set.
        /// </summary>
        public int WorkID
        {
            // Gives 0 when no WorkSetViewModel is bound.
            get { return (BindingContext as WorkSetViewModel)?.WorkSetID ?? 0; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsWarningDisplayed
        {
            get { return (bool)GetValue(IsWarningDisplayedProperty); }
            set { SetValue(IsWarningDisplayedProperty, value); }
        }

        public bool ArePhotosDisplayed
        {
            get { return (bool)GetValue(ArePhotosDisplayedProperty); }
            set { SetValue(ArePhotosDisplayedProperty, value); }
        }
    }
}
