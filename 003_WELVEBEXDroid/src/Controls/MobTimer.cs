using System;
using WELVEBEX.Controls;
using Xamarin.Forms;

namespace WELVEBEX.Droid.Controls
{
	/// <summary>
	/// Calls Function on the main thread every Interval milliseconds from the last Restart until Stop.
	/// </summary>
	class MobTimer : IMobTimer
	{
		int run;

		public Action Function { get; set; }
		public double Interval { get; set; }

		public void Restart()
		{
			int current = ++run;
			Device.StartTimer(TimeSpan.FromMilliseconds(Interval), () =>
			{
				if (current != run)
					return false;
				Function?.Invoke();
				return current == run;
			});
		}

		public void Stop()
		{
			run++;
		}
	}
}
