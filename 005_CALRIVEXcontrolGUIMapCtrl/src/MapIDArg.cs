/*
 * Event arguments that carry a single map ID.
 */
using System;

namespace CALRIVEX.control.GUI.MapCtrl
{
    public class MapIDArg : EventArgs
    {
			public int mapid { get; set; }
		}
}
