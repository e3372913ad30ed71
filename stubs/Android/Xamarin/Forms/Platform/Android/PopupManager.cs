// Stand-in for the dialogs Xamarin.Forms.Platform.Android shows for Page.DisplayAlert and DisplayActionSheet. A dialog
// stays open until it is answered with one of its buttons: a test takes it from Launcher.WaitForDialog and answers it;
// the program run prints it and answers it with its cancel button, as the back key does.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class Dialog
    {
        readonly Action<string> answer;

        internal Dialog(string title, string message, IEnumerable<string> buttons, string cancel, Action<string> answer)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => b != null).ToList();
            Cancel = cancel;
            this.answer = answer;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public string Cancel { get; }

        public void Answer(string button)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException("The dialog has no button " + button + ": " + this);
            answer(button);
        }

        public override string ToString()
        {
            return "dialog: " + Title + " | " + Message + " [" + string.Join(", ", Buttons) + "]";
        }
    }

    static class PopupManager
    {
        internal static event Action<Dialog> DialogShown;

        internal static void Subscribe(object owner)
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(owner, Page.AlertSignalName, (page, a) =>
                DialogShown?.Invoke(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, a.Cancel, b => a.SetResult(b == a.Accept && a.Accept != null))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(owner, Page.ActionSheetSignalName, (page, a) =>
                DialogShown?.Invoke(new Dialog(a.Title, null, a.Buttons.Append(a.Destruction).Append(a.Cancel), a.Cancel, a.SetResult)));
        }

        internal static void Unsubscribe(object owner)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(owner, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(owner, Page.ActionSheetSignalName);
        }
    }
}
