/*
 * Connects the Android gesture detectors to DroidGestureRecognizerService. The touch listener
 * receives raw events from every attached view and hands them to the owner, which feeds the
 * detectors and the drag creator. The two listener classes forward the detectors' callbacks back
 * to the owner. The drag creator turns scroll callbacks into horizontal drag begin, move and end
 * notifications; it reacts to scrolls only after a down event has started a gesture, and it
 * settles the direction once per gesture.
 */
using System;
using Android.Views;
using DevExpress.Mobile.Core;
using Android.Widget;
using Android.Graphics;
using Java.Lang;
using Math = System.Math;
using Android.Content;

namespace DevExpress.Mobile.DataGrid.Android {
	public class CustomSimpleOnGestureListener  :  global::Android.Views.GestureDetector.SimpleOnGestureListener, global::Android.Views.View.IOnTouchListener {
		readonly DroidGestureRecognizerService owner;
		/// <summary>
		/// Set by a long press and cleared by every other callback except OnSingleTapUp, so a
		/// tap-up that ends a long press is not reported as a single tap.
		/// </summary>
		bool lastGestureIsLongTap;
		public CustomSimpleOnGestureListener(DroidGestureRecognizerService owner) {
			this.owner = owner;
		}
		public override bool OnDoubleTap(MotionEvent e) {
			lastGestureIsLongTap = false;
			return owner.OnDoubleTap(e);
		}
		public override bool OnSingleTapUp(MotionEvent e) {
			// When the last gesture was a long press, this short-circuits: the owner is not called
			// and false is returned.
			return !lastGestureIsLongTap && owner.OnSingleTapUp(e);
		}
		public override bool OnDown(MotionEvent e) {
			lastGestureIsLongTap = false;
			return owner.OnDown(e);
		}
		bool global::Android.Views.View.IOnTouchListener.OnTouch(View v, MotionEvent e) {
			return owner.OnTouch(v, e);
		}
		public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
			lastGestureIsLongTap = false;
			return owner.OnFling(e1, e2, velocityX, velocityY);
		}
		public override void OnLongPress(MotionEvent e) {
			lastGestureIsLongTap = true;
			owner.OnLongTap(e);
		}
		public override void OnShowPress(MotionEvent e) {
			lastGestureIsLongTap = false;
			base.OnShowPress(e);
		}
		public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) {
			lastGestureIsLongTap = false;
			owner.OnScroll(e1, e2, distanceX, distanceY);
			return base.OnScroll(e1, e2, distanceX, distanceY);
		}
		public override bool OnSingleTapConfirmed(MotionEvent e) {
			lastGestureIsLongTap = false;
			return base.OnSingleTapConfirmed(e);
		}
	}
	public class CustomSimpleOnScaleGestureListener : global::Android.Views.ScaleGestureDetector.SimpleOnScaleGestureListener {
		readonly DroidGestureRecognizerService owner;
		public CustomSimpleOnScaleGestureListener(DroidGestureRecognizerService owner) {
			this.owner = owner;
		}
		public override bool OnScaleBegin(ScaleGestureDetector detector) {
			// The non-short-circuit | always calls the owner. The base listener returns true from
			// OnScaleBegin, so the detector accepts the scale gesture whatever the owner answers.
			return base.OnScaleBegin(detector) | owner.OnScaleBegin(detector);
		}
		public override bool OnScale(ScaleGestureDetector detector) {
			// The base listener returns false here, so the result is the owner's answer.
			return base.OnScale(detector) | owner.OnScale(detector);
		}
		public override void OnScaleEnd(ScaleGestureDetector detector) {
			owner.OnScaleEnd(detector);
		}
	}
	/// <summary>
	/// Watches the first scroll steps after each down to decide whether the touch is a horizontal
	/// drag, then reports drag steps to the owner.
	/// </summary>
	public class HorizontelDragGestureCreator {
		internal enum DragDirection {
			None,
			Horizontal,
			Vertical
		}
		/// <summary>
		/// The number of scroll steps whose distances are summed before the direction is fixed.
		/// </summary>
		const int stepsCountToTakeDecision = 5;
		readonly DroidGestureRecognizerService owner;
		bool isActive;
		float sumDistanceX;
		float sumDistanceY;
		int stepsCount;
		/// <summary>
		/// Whether DragBegin has already been sent in this gesture. Later horizontal steps send
		/// DragMove.
		/// </summary>
		bool previousStepState;
		/// <summary>
		/// The most recent event sent as a drag step. It is reused as the event for DragEnd.
		/// </summary>
		MotionEvent lastEvent;
		DragDirection  currentDragDirection;
		public HorizontelDragGestureCreator(DroidGestureRecognizerService owner) {
			this.owner = owner;
		}
		/// <summary>
		/// A down starts a fresh direction check. Up or cancel ends the gesture.
		/// </summary>
		public void OnTouch(MotionEvent e) {
			if(e.Action == MotionEventActions.Down) {
				StartCalculatingDragDirection();
			}
			else if(e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) {
				StopDragGesture();
			}
		}
		public void OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) {
			// Scrolls before the first down are ignored.
			if(isActive) {
				SendDragGestureData(e2, distanceX, distanceY);
			}
		}
		/// <summary>
		/// Resets every per-gesture value so a new touch is judged on its own steps.
		/// </summary>
		void StartCalculatingDragDirection() {
			sumDistanceX = 0f;
			sumDistanceY = 0f;
			stepsCount = 0;
			isActive = true;
			currentDragDirection = DragDirection.None;
			previousStepState = false;
		}
		bool CheckHorizontalDragging(float distanceX, float distanceY) {
			// Once decided, the direction holds until StopDragGesture or the next down resets it.
			if(currentDragDirection == DragDirection.Horizontal) return true;
			if(currentDragDirection == DragDirection.Vertical) return false;
			if(stepsCount < stepsCountToTakeDecision) {
				stepsCount++;
			}
			else {
				if(Math.Abs(sumDistanceX) > Math.Abs(sumDistanceY)) {
					currentDragDirection = DragDirection.Horizontal;
					return true;
				}
				else {
					currentDragDirection = DragDirection.Vertical;
					return false;
				}
			}
			// Only the steps before the decision are summed. Example: five steps of (-10, 2) give
			// sums of -50 and 10, and on the sixth step |-50| > |10| selects Horizontal; that
			// sixth step's own distances are not added.
			sumDistanceX += distanceX;
			sumDistanceY += distanceY;
			return false;
		}
		void SendDragGestureData(MotionEvent e, float distanceX, float distanceY) {
			if(CheckHorizontalDragging(distanceX, distanceY)) {
				lastEvent = e;
				// The first horizontal step of a gesture becomes DragBegin, and every later one
				// becomes DragMove.
				GestureState state = GestureState.DragMove;
				if(!previousStepState) {
					state = GestureState.DragBegin;
					previousStepState = true;
				}
				owner.SendHorizontalDragGesture(e, distanceX, state);
			}
		}
		/// <summary>
		/// DragEnd is sent only when the gesture was judged horizontal. The direction is reset to
		/// None in every case.
		/// </summary>
		void StopDragGesture() {
			if(currentDragDirection == DragDirection.Horizontal) {
				owner.SendHorizontalDragGesture(lastEvent, 0f, GestureState.DragEnd);
				isActive = false;
				lastEvent = null;
			}
			currentDragDirection = DragDirection.None;
		}
	}
}
