/*
 * Wires a filter text entry and its clear button into the app-wide MessagingCenter. Applying the
 * filter publishes the entered text as a FilterUsedMessage and then a HideMenuMessage. Clearing
 * does not touch the entry directly: it publishes a FilterResetMessage, which this same view
 * receives, and the view then empties the entry and answers with an empty FilterUsedMessage.
 * Typing toggles the clear button's visibility, and the entry is exposed through
 * IKeyboardAwarePage so keyboard handling elsewhere can reach it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using WELVEBEX.Messages;

namespace WELVEBEX.Controls
{
    public partial class WelvebexFilterMenuView : ContentView, IKeyboardAwarePage
    {
        public IList<Entry> KeyboardAwareControls
        {
            get
            {
                // A new one-element list is built on each read, so changes made to the returned
                // list are not kept.
                return new List<Entry> { EntryFilter };
            }
        }

        public WelvebexFilterMenuView()
        {
            InitializeComponent();

            // The clear control is driven by a tap recognizer rather than a click event; the
            // handler ignores its sender and args, so nulls are passed.
            BtnClearFilter.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        OnBtnClearFilterClicked(null, null);
                    })
                });

            // On Android the single EntryBox is shown and the two alternative boxes are hidden;
            // EntryBox gets the tighter margins only on non-tablet devices.
            if (Device.RuntimePlatform == Device.Android)
            {
                EntryBox.IsVisible = true;
                if (Device.Idiom != TargetIdiom.Tablet)
                {
                    EntryBox.Margin = new Thickness(10, 7, 0, 7);
                }
                EntryBox1.IsVisible = false;
                EntryBox2.IsVisible = false;
                EntryFilter.Margin = new Thickness(10, 5, 0, 5);
                BtnFilter.Margin = new Thickness(0, 5, 10, 5);
            }

            EntryFilter.Keyboard = Keyboard.Create(
                KeyboardFlags.None);
            // Removing before adding keeps the handler from being attached twice.
            EntryFilter.TextChanged -= Entry_TextChanged;
            EntryFilter.TextChanged += Entry_TextChanged;

            MessagingCenter.Subscribe<Application, FilterResetMessage>
                (Application.Current,
                 FilterResetMessage.MessageName,
                 OnFilterResetMessage,
                 Application.Current);
        }

        private void OnFilterResetMessage(object sender, FilterResetMessage message)
        {
            // When the entry is already empty the reset does nothing, so no empty
            // FilterUsedMessage is published.
            if (!string.IsNullOrEmpty(EntryFilter.Text))
            {
                EntryFilter.Text = string.Empty;

                MessagingCenter.Send<Application, FilterUsedMessage>
                    (Application.Current,
                     FilterUsedMessage.MessageName,
                     new FilterUsedMessage(string.Empty));
            }
        }

        internal void OnBtnFilterClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(EntryFilter.Text)
                || BtnClearFilter == null)
            {
                 return;
            }

            MessagingCenter.Send<Application, FilterUsedMessage>
            (Application.Current,
             FilterUsedMessage.MessageName,
             new FilterUsedMessage(EntryFilter.Text));

            MessagingCenter.Send<Application, HideMenuMessage>
            (Application.Current,
             HideMenuMessage.MessageName,
             new HideMenuMessage(true, true));
        }

        internal void OnBtnClearFilterClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<Application, FilterResetMessage>
            (Application.Current,
             FilterResetMessage.MessageName,
             new FilterResetMessage());
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(e.NewTextValue.Length > 0)
            {
                BtnClearFilter.IsVisible = true;
            }
            else
            {
                BtnClearFilter.IsVisible = false;
            }
        }

        public void SetEntryFocus()
        {
            EntryFilter.Focus();
        }

        View IKeyboardAwarePage.Content
        {
            get
            {
                return base.Content;
            }
        }

        public bool IsEntryFocused
        {
            get
            {
                 return EntryFilter.IsFocused;
            }
        }

    }
}
