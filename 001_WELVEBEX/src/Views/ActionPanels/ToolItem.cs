using System;
using Xamarin.Forms;

namespace WELVEBEX.Views.ActionPanels
{
    /// <summary>
    /// One tool of the tool list (bound to a BTDevice). A tap reports the tool's id as the tapped
    /// item.
    /// </summary>
    public class ToolItem : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ToolItem), false);

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public ToolItem()
        {
            var name = new Label { FontSize = 16, Margin = new Thickness(12, 12) };
            name.SetBinding(Label.TextProperty, "Name");
            name.SetBinding(BackgroundColorProperty, "BackgroundColor");
            Content = name;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, ((Model.BTDevice)BindingContext).Id.ToString(), 0)))
            });
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}
