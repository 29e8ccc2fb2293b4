/*
 * Event data that carries one string, set once in the constructor and then only readable.
 */
using System;

namespace CALRIVEX.monitor.ImageWindow
{
    public class EventArgsString : EventArgs
    {
        private String _StringParam;

        public EventArgsString(String param)
        {
            this._StringParam = param;
        }

        public String StringParam
        {
            get { return this._StringParam; }
        }
    }
}
