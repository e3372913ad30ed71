/*
 * A labelled text field that stacks a title label, an entry and a red validation label, with each
 * one bound to this control's own bindable properties (the binding source is the control itself).
 * The inner MobTextBoxEntry gets Text two-way and LineColor, IsPassword, MaxTextLength and
 * Keyboard one-way, so a page binds only to MobTextBox and never touches the entry. Typed text
 * returns to Text through both the two-way binding and the entry's TextChanged handler. That
 * handler then re-raises TextChanged, and Completed is forwarded too, both with the MobTextBox as
 * sender, so listeners never see the inner entry.
 */
using System;
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    /// <summary>
    /// Text box with a title above its entry and a validation text below it. The entry's border
    /// is drawn in LineColor.
    /// </summary>
    public class MobTextBox : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MobTextBox), string.Empty);
        /// <summary>
        /// Text is the only property whose default mode is two-way, so a page binding to it without
        /// naming a mode still receives what the user types.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MobTextBox), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(MobTextBox), string.Empty);
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(MobTextBox), Color.Gray);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(MobTextBox), false);
        /// <summary>
        /// The default of int.MaxValue means no cap until a page sets a smaller value, which is
        /// handed on to the entry's own MaxTextLength.
        /// </summary>
        public static readonly BindableProperty MaxTextLengthProperty = BindableProperty.Create(nameof(MaxTextLength), typeof(int), typeof(MobTextBox), int.MaxValue);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(MobTextBox), Keyboard.Default);

        /// <summary>
        /// Raised with this control as sender, but the args are the entry's own, so they carry its
        /// old and new text values.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;

        public MobTextBox()
        {
            var title = new Label { FontSize = 13 };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            var entry = new MobTextBoxEntry();
            // Two-way here as well, so a value the page sets on Text appears in the entry and
            // typed text flows back into Text.
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(MobTextBoxEntry.LineColorProperty, new Binding(nameof(LineColor), source: this));
            entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            entry.SetBinding(MobTextBoxEntry.MaxTextLengthProperty, new Binding(nameof(MaxTextLength), source: this));
            entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            entry.TextChanged += (sender, e) =>
            {
                // A null new value is stored as an empty string, so Text stays non-null. The
                // assignment comes before the event, so handlers already read the updated Text.
                Text = e.NewTextValue ?? string.Empty;
                TextChanged?.Invoke(this, e);
            };
            // Forwarded with this control as sender, keeping the inner entry out of sight of
            // listeners.
            entry.Completed += (sender, e) => Completed?.Invoke(this, e);
            var validation = new Label { FontSize = 12, TextColor = Color.Red };
            validation.SetBinding(Label.TextProperty, new Binding(nameof(ValidationText), source: this));
            // The order is fixed: title on top, entry in the middle, validation text below, with 4
            // units between them.
            Content = new StackLayout { Spacing = 4, Children = { title, entry, validation } };
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string ValidationText
        {
            get { return (string)GetValue(ValidationTextProperty); }
            set { SetValue(ValidationTextProperty, value); }
        }

        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public int MaxTextLength
        {
            get { return (int)GetValue(MaxTextLengthProperty); }
            set { SetValue(MaxTextLengthProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
        }
    }

    /// <summary>
    /// The entry inside a MobTextBox; its renderer draws the border and caps the text length.
    /// </summary>
    public class MobTextBoxEntry : Entry
    {
        /// <summary>
        /// These defaults match those on MobTextBox, so the entry behaves the same before its
        /// bindings take effect.
        /// </summary>
        public static readonly BindableProperty LineColorProperty = BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(MobTextBoxEntry), Color.Gray);
        public static readonly BindableProperty MaxTextLengthProperty = BindableProperty.Create(nameof(MaxTextLength), typeof(int), typeof(MobTextBoxEntry), int.MaxValue);

        public Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public int MaxTextLength
        {
            get { return (int)GetValue(MaxTextLengthProperty); }
            set { SetValue(MaxTextLengthProperty, value); }
        }
    }
}
