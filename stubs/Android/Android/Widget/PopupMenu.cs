// Stand-in for Mono.Android's Android.Widget.PopupMenu and Android.Views menus: a menu shown over an anchor view.
// What is showing is in PopupMenu.Showing (the stand-in's screen); a tap on an item is IMenu.PerformIdentifierAction,
// which reports the click and closes the menu, as Android does; Dismiss closes it and tells of it while it shows.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Java.Lang;

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);

        int Size();

        IMenuItem GetItem(int index);

        bool PerformIdentifierAction(int id, int flags);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string Title { get; }

        bool IsCheckable { get; }

        bool IsChecked { get; }

        bool IsEnabled { get; }

        bool IsVisible { get; }

        IMenuItem SetCheckable(bool checkable);

        IMenuItem SetChecked(bool @checked);

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetVisible(bool visible);
    }

    public class ContextThemeWrapper : Context
    {
        readonly Context baseContext;

        public ContextThemeWrapper(Context baseContext, int themeResId)
        {
            baseContext.Resources.GetResourceName(themeResId);
            this.baseContext = baseContext;
            ThemeResId = themeResId;
        }

        public int ThemeResId { get; }

        public override Content.Res.Resources Resources
        {
            get { return baseContext.Resources; }
        }

        public override void StartActivity(Intent intent)
        {
            baseContext.StartActivity(intent);
        }
    }
}

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        public static readonly List<PopupMenu> Showing = new List<PopupMenu>();
        readonly PopupMenuMenu menu;

        public PopupMenu(Context context, View anchor)
        {
            Context = context;
            Anchor = anchor;
            menu = new PopupMenuMenu(this);
        }

        public Context Context { get; }

        public View Anchor { get; }

        public IMenu Menu
        {
            get { return menu; }
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Show()
        {
            if (!Showing.Contains(this))
                Showing.Add(this);
        }

        public void Dismiss()
        {
            if (Showing.Remove(this))
                DismissEvent?.Invoke(this, new DismissEventArgs());
        }

        bool Click(IMenuItem item)
        {
            if (!Showing.Contains(this) || !item.IsEnabled || !item.IsVisible)
                return false;
            var e = new MenuItemClickEventArgs(item);
            MenuItemClick?.Invoke(this, e);
            Dismiss();
            return e.Handled;
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }

            public bool Handled { get; set; } = true;
        }

        public class DismissEventArgs : EventArgs
        {
        }

        sealed class PopupMenuMenu : IMenu
        {
            readonly PopupMenu popup;
            readonly List<MenuItem> items = new List<MenuItem>();

            public PopupMenuMenu(PopupMenu popup)
            {
                this.popup = popup;
            }

            /// <summary>
            /// Items keep the order in which they were added, and the group id and order are
            /// dropped; Android places each item by its order value, so GetItem indexes can differ.
            /// </summary>
            public IMenuItem Add(int groupId, int itemId, int order, ICharSequence title)
            {
                var item = new MenuItem(itemId, title?.ToString());
                items.Add(item);
                return item;
            }

            public int Size()
            {
                return items.Count;
            }

            public IMenuItem GetItem(int index)
            {
                return items[index];
            }

            /// <summary>
            /// The flags are not read, so a click closes the menu even when Android's
            /// FLAG_PERFORM_NO_CLOSE asks it to stay open.
            /// </summary>
            public bool PerformIdentifierAction(int id, int flags)
            {
                var item = items.Find(i => i.ItemId == id);
                return item != null && popup.Click(item);
            }
        }

        sealed class MenuItem : IMenuItem
        {
            public MenuItem(int itemId, string title)
            {
                ItemId = itemId;
                Title = title;
            }

            public int ItemId { get; }

            public string Title { get; }

            public bool IsCheckable { get; private set; }

            public bool IsChecked { get; private set; }

            public bool IsEnabled { get; private set; } = true;

            public bool IsVisible { get; private set; } = true;

            public IMenuItem SetCheckable(bool checkable)
            {
                IsCheckable = checkable;
                return this;
            }

            public IMenuItem SetChecked(bool @checked)
            {
                IsChecked = @checked;
                return this;
            }

            public IMenuItem SetEnabled(bool enabled)
            {
                IsEnabled = enabled;
                return this;
            }

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }
        }
    }
}
