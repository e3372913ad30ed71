/*
 * A radio group whose child buttons take segment backgrounds and text colors from a per-theme
 * resource table, falling back to the Default entry when the current theme name is missing.
 * Backgrounds are refreshed after inflation, when the renderer rebuilds the buttons, and on theme
 * changes; a theme change also reapplies the text colors.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using DevExpress.Mobile.DataGrid.Theme;

namespace DevExpress.Mobile.DataGrid.Android {
	public class DroidSegmentedButtonControl : global::Android.Widget.RadioGroup, IThemeChangingHandler {
		/// <summary>
		/// These are indices into each theme's array. The first four select drawables, and the text
		/// colors index selects a color state list.
		/// </summary>
		const int segment_button = 0;
		const int segment_radio_left = 1;
		const int segment_radio_middle = 2;
		const int segment_radio_right = 3;
		public const int segmented_radio_button_text_colors = 4;
		static readonly Dictionary<string, int[]> themedResources;
		static DroidSegmentedButtonControl() {
			themedResources = new Dictionary<string, int[]>();
			themedResources.Add("Default", new int[] { Resource.Drawable.theme_default_segment_button, Resource.Drawable.theme_default_segment_radio_left, Resource.Drawable.theme_default_segment_radio_middle, Resource.Drawable.theme_default_segment_radio_right, Resource.Color.theme_default_segmented_radio_button_text });
			themedResources.Add("Dark", new int[] { Resource.Drawable.theme_dark_segment_button, Resource.Drawable.theme_dark_segment_radio_left, Resource.Drawable.theme_dark_segment_radio_middle, Resource.Drawable.theme_dark_segment_radio_right, Resource.Color.theme_dark_segmented_radio_button_text });
		}
		public DroidSegmentedButtonControl(Context context)
			: base(context) {
			// Registers with the theme manager so theme changes reach OnThemeChanged.
			ThemeManager.AddThemeChangedHandler(this);
		}
		public DroidSegmentedButtonControl(Context context, IAttributeSet attrs)
			: base(context, attrs) {
			ThemeManager.AddThemeChangedHandler(this);
		}
		internal static int GetThemedResource(int id) {
			int[] resources;
			if(themedResources.TryGetValue(ThemeManager.ThemeName, out resources)) {
				return resources[id];
			}
			return themedResources["Default"][id];
		}
		protected override void OnFinishInflate() {
			base.OnFinishInflate();
			UpdateButtonsBackground();
		}
		/// <summary>
		/// A single child gets the standalone segment shape. Otherwise the first child is the left
		/// segment, the last is the right segment, and every child between them is a middle
		/// segment; four children give left, middle, middle, right. Any exception here is
		/// swallowed.
		/// </summary>
		internal void UpdateButtonsBackground() {
			try {
				var count = ChildCount;
				if(count <= 0) return;
				if(count == 1) {
					GetChildAt(0).SetBackgroundResource(GetThemedResource(segment_button));
				}
				else {
					GetChildAt(0).SetBackgroundResource(GetThemedResource(segment_radio_left));
					for(int i = count - 2; i >= 1; i--) {
						GetChildAt(i).SetBackgroundResource(GetThemedResource(segment_radio_middle));
					}
					GetChildAt(count - 1).SetBackgroundResource(GetThemedResource(segment_radio_right));
				}
			}
			catch {
			}
		}
		void IThemeChangingHandler.OnThemeChanged() {
			UpdateButtonsBackground();
			// Every child is cast to RadioButton, which matches what the renderer adds.
			for(int i = 0; i < ChildCount; i++)
				DroidSegmentedButtonControlRenderer.UpdateButtonTextColor((RadioButton)GetChildAt(i));
		}
	}
}
