/*
 * Wraps content in two swipe recognizers, one for left and one for right. Each recognized swipe
 * becomes a plain SwipedLeft or SwipedRight event, with this container as sender and empty event
 * args.
 */
using System;
using Xamarin.Forms;

namespace WELVEBEX.Controls
{
    /// <summary>
    /// Holds a view and reports left and right swipes over it.
    /// </summary>
    public class SwipeContainer : ContentView
    {
        public event EventHandler SwipedLeft;
        public event EventHandler SwipedRight;

        public SwipeContainer()
        {
            var left = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            left.Swiped += (sender, e) => SwipedLeft?.Invoke(this, EventArgs.Empty);
            var right = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            right.Swiped += (sender, e) => SwipedRight?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(left);
            GestureRecognizers.Add(right);
        }
    }
}
