/*
 * A page that exposes its entry fields and content so they can react to the keyboard.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace WELVEBEX
{
    public interface IKeyboardAwarePage
    {
        IList<Entry> KeyboardAwareControls { get; }
        View Content { get; }
    }
}
