using System;

namespace WELVEBEX.Controls.WelvebexGrid
{
    /// <summary>
    /// A grid action that starts or ends: whether the busy overlay shows, and its text.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        public bool IsBusy { get; set; }
        public string Message { get; set; }
    }
}
