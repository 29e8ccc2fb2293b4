/*
 * Carries a pan and tilt pair as short values for event handlers.
 */
using System;

namespace CALRIVEX.control.GUI.CPanel
{
    public class MousePointEventArg:EventArgs
    {
        public short Pan { get; set; }
        public short Tilt { get; set; }
    }
}
