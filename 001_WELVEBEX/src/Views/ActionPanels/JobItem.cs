/*
 * Shows one job row as a site name above a job name, both bound by path to the row's binding
 * context, with the background bound to its BackgroundColor. A tap raises ItemTapped.
 */
using System;
using Xamarin.Forms;

namespace WELVEBEX.Views.ActionPanels
{
    /// <summary>
    /// One job of the job list (bound to a JobViewModel). A tap reports the job's id as the
    /// tapped item.
    /// </summary>
    public class JobItem : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(JobItem), false);

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public JobItem()
        {
            var site = new Label { FontSize = 16 };
            site.SetBinding(Label.TextProperty, "Site");
            var job = new Label { FontSize = 13 };
            job.SetBinding(Label.TextProperty, "Job");
            var item = new StackLayout { Padding = new Thickness(12, 8), Spacing = 2, Children = { site, job } };
            item.SetBinding(BackgroundColorProperty, "BackgroundColor");
            Content = item;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, ((DataModel.JobViewModel)BindingContext).JobID, 0)))
            });
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
