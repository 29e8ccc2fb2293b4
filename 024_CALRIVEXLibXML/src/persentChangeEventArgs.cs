/*
 * Event data that carries a single integer, persent, to event handlers.
 */
using System;

namespace CALRIVEX.Lib.XML
{
    public class persentChangeEventArgs : EventArgs
    {
        public int persent { get; set; }
    }
}
