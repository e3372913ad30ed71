/*
 * Maps Forms views to their native Android views and reports changes in the native tree. Each grid
 * registration stores the grid's native group and installs this object as the hierarchy listener
 * on that group and on every nested group. Added or removed child groups gain or lose that
 * listener, and then the callback runs. A lookup finds the enclosing registered grid by climbing
 * the Forms parents, then searches that grid's native subtree depth first for the renderer of the
 * model. When no registered grid encloses the model, it searches from the root view instead.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using DevExpress.Mobile.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DevExpress.Mobile.DataGrid.Android
{
    /// <summary>
    /// Derives from Java.Lang.Object so it can be handed to Android as a Java listener.
    /// </summary>
    public class VisualTreeHelper : Java.Lang.Object, ViewGroup.IOnHierarchyChangeListener
    {
        readonly IDroidRootViewAccess rootViewAccess;
        readonly Dictionary<GridControl, ViewGroup> gridControls;
        readonly OnHierarchyChange hierarchyChangeCallback;
        public delegate void OnHierarchyChange();
        /// <summary>
        /// Without root view access, lookups outside a registered grid return null.
        /// </summary>
        public VisualTreeHelper(OnHierarchyChange hierarchyChangeCallback)
            : this(null, hierarchyChangeCallback)
        {
        }
        public VisualTreeHelper(IDroidRootViewAccess rootViewAccess, OnHierarchyChange hierarchyChangeCallback)
        {
            this.rootViewAccess = rootViewAccess;
            this.gridControls = new Dictionary<GridControl, ViewGroup>();
            this.hierarchyChangeCallback = hierarchyChangeCallback;
        }
        private global::Android.Views.View RootView
        {
            get
            {
                return rootViewAccess == null ? null : rootViewAccess.RootView;
            }
        }

        #region IOnHierarchyChangeListener

        /// <summary>
        /// A newly added group, together with the groups inside it, starts reporting its own
        /// changes.
        /// </summary>
        void ViewGroup.IOnHierarchyChangeListener.OnChildViewAdded(global::Android.Views.View parent, global::Android.Views.View child)
        {
            ViewGroup viewGroup = child as ViewGroup;
            if (viewGroup != null)
            {
                AttachHierarchyListener(viewGroup);
            }
            RaiseHierarchyChange();
        }

        /// <summary>
        /// A removed group, together with the groups inside it, stops reporting to this object.
        /// </summary>
        void ViewGroup.IOnHierarchyChangeListener.OnChildViewRemoved(global::Android.Views.View parent, global::Android.Views.View child)
        {
            ViewGroup viewGroup = child as ViewGroup;
            if (viewGroup != null)
            {
                DetachHierarchyListener(viewGroup);
            }
            RaiseHierarchyChange();
        }

        #endregion

        void RaiseHierarchyChange()
        {
            if (hierarchyChangeCallback != null)
            {
                hierarchyChangeCallback();
            }
        }
        void AttachHierarchyListener(ViewGroup viewGroup)
        {
            if (viewGroup != null)
            {
                // Replaces any listener already set on the group.
                viewGroup.SetOnHierarchyChangeListener(this);
                // Recurses only into nested groups, since plain views have no children to report.
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    global::Android.Views.View childView = viewGroup.GetChildAt(i);
                    if (childView is ViewGroup)
                    {
                        AttachHierarchyListener(childView as ViewGroup);
                    }
                }
            }
        }
        void DetachHierarchyListener(ViewGroup viewGroup)
        {
            // Callers pass a non-null group.
            viewGroup.SetOnHierarchyChangeListener(null);
            for (int i = 0; i < viewGroup.ChildCount; i++)
            {
                global::Android.Views.View childView = viewGroup.GetChildAt(i);
                if (childView is ViewGroup)
                {
                    DetachHierarchyListener(childView as ViewGroup);
                }
            }
        } 
        /// <summary>
        /// The root is checked first, then each child subtree in order, and the first match is
        /// returned. A null root gives null.
        /// </summary>
        global::Android.Views.View FindViewByModel(global::Android.Views.View root, Xamarin.Forms.View model)
        {
            IVisualElementRenderer renderer = root as IVisualElementRenderer;
            if (renderer != null && renderer.Element == model)
                return root; 
            ViewGroup group = root as ViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    global::Android.Views.View child = FindViewByModel(group.GetChildAt(i), model);
                    if (child != null)
                        return child;
                }
            }
            return null;
        }
        global::Android.Views.View FindGridControlOrRoot(VisualElement model)
        {
            GridControl grid = null;
            // The model itself counts as a candidate, but the loop stops before testing an element
            // that has no parent view.
            while (VisualElementHelper.GetParentView(model) != null)
            {
                if (model is GridControl)
                {
                    grid = (GridControl)model;
                    break;
                }
                model = VisualElementHelper.GetParentView(model);
            }
            // An unregistered grid, or no enclosing grid at all, falls back to the root view. A
            // grid stored with a null group makes the search find nothing.
            if (grid != null && gridControls.ContainsKey(grid))
            {
                return gridControls[grid];
            }
            return RootView;
        }
        public global::Android.Views.View FindViewByModel(Xamarin.Forms.View model)
        {
            return FindViewByModel(FindGridControlOrRoot(model), model);
         }
        /// <summary>
        /// Registering again replaces the stored group. A null group is stored but gets no
        /// listener.
        /// </summary>
        public void RegisterGridControl(GridControl grid, global::Android.Views.ViewGroup droidView)
        {
            if (!gridControls.ContainsKey(grid))
            {
                gridControls.Add(grid, droidView);
            }
            else
            {
                gridControls[grid] = droidView;
            }
            if (droidView != null)
            {
                AttachHierarchyListener(droidView);
            }
        }
        /// <summary>
        /// Stops listening on the group and its nested groups before forgetting the grid. Unknown
        /// grids are ignored.
        /// </summary>
        public void UnregisterGridControl(GridControl grid)
        {
            if (gridControls.ContainsKey(grid))
            {
                ViewGroup viewGroup = gridControls[grid];
                if (viewGroup != null)
                {
                    DetachHierarchyListener(viewGroup);
                }
                gridControls.Remove(grid);
            }
        }
    }
}
