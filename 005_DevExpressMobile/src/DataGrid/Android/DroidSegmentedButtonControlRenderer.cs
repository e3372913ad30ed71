/*
 * Renders the Forms segmented button control as a DroidSegmentedButtonControl made of radio
 * buttons built from the element's Buttons, and keeps the checked index in step in both
 * directions. A native check writes the child's index to CheckedButtonIndex, and a change to that
 * property checks the matching native button. Each update the renderer makes runs with the
 * CheckedChange handler detached and then reattached, so the renderer's own changes are not echoed
 * back. The element reports changes to its buttons through the native callback interface.
 */
using System.ComponentModel;
using DevExpress.Mobile.DataGrid.Internal;
using Android.Widget;

namespace DevExpress.Mobile.DataGrid.Android {
	public class DroidSegmentedButtonControlRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<SegmentedButtonControl, DroidSegmentedButtonControl>, ISegmentedControlNativeCallback {
		public DroidSegmentedButtonControlRenderer() {
		}
		protected override void Dispose(bool disposing) {
			try {
			}
			finally {
				base.Dispose(disposing);
			}
		}
		/// <summary>
		/// The old element's callback is cleared first, and each new element gets a new native
		/// group.
		/// </summary>
		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<SegmentedButtonControl> e) {
			base.OnElementChanged(e);
			if(e.OldElement != null)
				e.OldElement.SetNativeCallback(null);
			if(e.NewElement != null) {
				e.NewElement.SetNativeCallback(this);
				DroidSegmentedButtonControl button = new DroidSegmentedButtonControl(Xamarin.Forms.Forms.Context);
				SetNativeControl(button);
				button.Orientation = global::Android.Widget.Orientation.Horizontal;
				CreateButtons(button);
			}
		}
		/// <summary>
		/// Subscribes at most once, as the unsubscribe and subscribe pairs nest.
		/// </summary>
		void SubscribeCheckedChange() {
			if(Control != null) {
				Control.CheckedChange -= OnCheckedChange;
				Control.CheckedChange += OnCheckedChange;
			}
		}
		void UnsubscribeCheckedChange() {
			if(Control != null)
				Control.CheckedChange -= OnCheckedChange;
		}
		void OnCheckedChange(object sender, global::Android.Widget.RadioGroup.CheckedChangeEventArgs e) {
			// An id that matches no child, or a button that is not checked, is ignored.
			var radioButton = Control.FindViewById(e.CheckedId) as RadioButton;
			if(radioButton == null || !radioButton.Checked) return;
			UnsubscribeCheckedChange();
			int index = Control.IndexOfChild(radioButton);
			// Setting the index raises a property change that returns through UpdateCheckState.
			Element.CheckedButtonIndex = index;
			SubscribeCheckedChange();
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if(e.PropertyName == "CheckedButtonIndex") {
				UpdateCheckState();
			}
		}
		/// <summary>
		/// Rebuilds every native button after the element's button collection changes.
		/// </summary>
		public void NotifyButtonCollectionChanged() {
			UnsubscribeCheckedChange();
			CreateButtons(Control);
			SubscribeCheckedChange();
		}
		public void NotifyButtonPropertyChanged(SegmentedButton button, int buttonIndex) {
			UnsubscribeCheckedChange();
			// A button index with no RadioButton child is skipped.
			var radioButton = Control.GetChildAt(buttonIndex) as RadioButton;
			if(radioButton != null) {
				UpdateButton(radioButton, button);
			}
			SubscribeCheckedChange();
		}
		void UpdateCheckState() {
			if(Control == null) return;
			UnsubscribeCheckedChange();
			// A negative index leaves the native check unchanged. A non-negative index has to name
			// an existing child RadioButton.
			if(Element.CheckedButtonIndex >= 0) {
				Control.Check((Control.GetChildAt(Element.CheckedButtonIndex) as RadioButton).Id);
			}
			SubscribeCheckedChange();
		}
		void CreateButtons(DroidSegmentedButtonControl nativeControl) {
			if(nativeControl == null) return;
			nativeControl.RemoveAllViews();
			int count = Element.Buttons.Count;
			for(int i = 0; i < count; i++) {
				nativeControl.AddView(CreateButton(Element.Buttons[i]));
			}
			// UpdateCheckState also attaches the CheckedChange handler, which is how the handler
			// is first subscribed after OnElementChanged.
			UpdateCheckState();
			nativeControl.UpdateButtonsBackground();
		}
		global::Android.Views.View CreateButton(SegmentedButton info) {
			var rb = new RadioButton(Xamarin.Forms.Forms.Context);
			UpdateButton(rb, info);
			UpdateButtonTextColor(rb);
			// An empty StateListDrawable replaces the radio circle, leaving only the segment
			// background.
			rb.SetButtonDrawable(new global::Android.Graphics.Drawables.StateListDrawable());
			return rb;
		}
		void UpdateButton(RadioButton button, SegmentedButton info) {
			// Each button is as wide as its text, fills the group's height and keeps its text on
			// one line.
			button.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.WrapContent, global::Android.Views.ViewGroup.LayoutParams.MatchParent);
			button.SetSingleLine(true);
			button.Text = info.Text;
		}
		internal static void UpdateButtonTextColor(RadioButton button) {
			// The color state list for the current theme is looked up at every call, so theme
			// changes take effect when this is called again.
			int textColorsId = DroidSegmentedButtonControl.GetThemedResource(DroidSegmentedButtonControl.segmented_radio_button_text_colors);
			button.SetTextColor(button.Resources.GetColorStateList(textColorsId, null));
		}
	}
}
