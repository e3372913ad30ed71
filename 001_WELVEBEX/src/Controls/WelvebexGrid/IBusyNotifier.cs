/*
 * Lets a control announce an action in progress through the PerformingAction event.
 */
using System;

namespace WELVEBEX.Controls.WelvebexGrid
{
	public interface IBusyNotifier
	{
		event EventHandler<ActionEventArgs> PerformingAction;
	}
}
