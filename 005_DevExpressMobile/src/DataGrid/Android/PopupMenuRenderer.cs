/*
 * Shows a PopupMenuView as a native Android popup menu and reports item clicks and dismissal back
 * to the element. The renderer registers itself as the element's native callback when attached, so
 * the element drives Open and Close. Each Open closes any earlier menu, builds a new one styled
 * from the current grid theme name, and raises UpdateUI per item so handlers can set its checked,
 * enabled and visible state before it is shown. Native item ids are item indexes, which is how
 * clicks are mapped back to Element.Items.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid;
using DevExpress.Utils.Commands;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
namespace DevExpress.Mobile.DataGrid.Android
{
    public class PopupMenuRenderer : VisualElementRenderer<PopupMenuView>, IPopupMenuNativeCallback
    {
        PopupMenu popupMenu;

        /// <summary>
        /// Index into a theme's style array; each registered array holds a single style id at index
        /// 0.
        /// </summary>
        const int android_theme = 0;
        /// <summary>
        /// Keyed by ThemeManager.ThemeName. A name other than the three keys added below makes the
        /// lookup in Open throw KeyNotFoundException.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, int[]> themedResources = new System.Collections.Generic.Dictionary<string, int[]>();
        static PopupMenuRenderer()
        {
            themedResources.Add("Default", new int[] { Resource.Style.GridThemeLight });
            themedResources.Add("Dark", new int[] { Resource.Style.GridThemeDark });
            themedResources.Add("Light", new int[] { Resource.Style.GridThemeLight });
        }

        public PopupMenuRenderer()
        {
        }
        #region IPopupMenuNativeCallback implementation
        void IPopupMenuNativeCallback.Open()
        {
            ((IPopupMenuNativeCallback)this).Close();

            int theme = themedResources[DevExpress.Mobile.DataGrid.Theme.ThemeManager.ThemeName][android_theme];
            // A style of -1 uses the renderer's own context; any other id wraps the context so the
            // popup picks up that style.
            if(theme == -1)
                popupMenu = new PopupMenu(Context, this);
            else {
                ContextThemeWrapper contextWrapper = new ContextThemeWrapper(Context, theme);
                popupMenu = new PopupMenu(contextWrapper, this);
            }

            IMenu menu = popupMenu.Menu;
            int count = Element.Items.Count;
            for(int i=0;i<count;i++) {
                DevExpress.Mobile.Core.PopupMenuItem item = Element.Items[i];
                // The loop index becomes the native item id, which OnMenuItemClick uses to find
                // the item again; for example, the third item gets id 2.
                IMenuItem nativeItem = menu.Add(item.Caption, i, item.IsCheckable);
                UpdateItemUIState(item, nativeItem);
            }
            popupMenu.MenuItemClick += OnMenuItemClick;
            popupMenu.DismissEvent += OnDismissEvent;
            popupMenu.Show();
        }
        public event EventHandler<MenuItemUpdateUIEventArgs> UpdateUI;

        /// <summary>
        /// Handlers receive a state object that wraps the native item, so any value they set goes
        /// straight to the menu item.
        /// </summary>
        void RaiseUpdateUIState(DevExpress.Mobile.Core.PopupMenuItem item, ICommandUIState state) {
            if(UpdateUI != null) {
                var commandArgs = new MenuItemUpdateUIEventArgs();
                commandArgs.Item = item;
                commandArgs.State = state;
                UpdateUI(this, commandArgs);
            }
        }

        void UpdateItemUIState(DevExpress.Mobile.Core.PopupMenuItem item, IMenuItem nativeItem) {
            var state = new MenuItemCommandUIState(nativeItem);
            RaiseUpdateUIState(item, state);
        }
        void IPopupMenuNativeCallback.Close()
        {
            if(popupMenu != null)
            {
                popupMenu.MenuItemClick -= OnMenuItemClick;
                popupMenu.DismissEvent -= OnDismissEvent;
                popupMenu.Dismiss();
                popupMenu = null;
            }
        }
        #endregion IPopupMenuNativeCallback implementation

        private void OnMenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            int id = e.Item.ItemId;
            // The id indexes Element.Items directly, so the items must not be reordered while the
            // menu is open.
            Element.OnMenuItemClick(Element.Items[id]);
        }

        private void OnDismissEvent(object sender, PopupMenu.DismissEventArgs e)
        {
            // Skips the close call if the element has already been detached.
            if(Element!=null)
                Element.Close();
        }
        protected override void OnElementChanged(ElementChangedEventArgs<PopupMenuView> e)
        {
            // The old element is closed and its callback cleared before the new one registers, so
            // a replaced element can no longer open a menu through this renderer.
            PopupMenuView oldElement = e.OldElement;
            if(oldElement != null)
            {
                oldElement.Close();
                oldElement.RegisterNativeCallback(null);
            }
            PopupMenuView newElement = e.NewElement;
            if(newElement != null)
            {
                newElement.RegisterNativeCallback(this);
            }
            base.OnElementChanged(e);
        }
    }
    static class IMenuExtensions
    {
        /// <summary>
        /// Adds an item in group 0 with order 0 under the given id, and marks it checkable only
        /// when asked.
        /// </summary>
        public static IMenuItem Add(this IMenu menu, string title, int itemId, bool isCheckable)
        {
            IMenuItem item = menu.Add(0, itemId, 0, new Java.Lang.String(title));
            if(isCheckable)
                item.SetCheckable(true);
            return item;
        }
    }
}
