/*
 * Contract for a timer that runs Function every Interval, with restart and stop.
 */
using System;

namespace WELVEBEX.Controls
{
    public interface IMobTimer
    {
        Action Function { get; set; }

        double Interval { get; set; }

        void Restart();

        void Stop();
    }
}
