/*
 * Event data carrying two integers, a command and a speed, both fixed at construction and then
 * only readable.
 */
using System;

namespace CALRIVEX.monitor.ImageWindow
{
    public class PlayControlArgs : EventArgs
    {
        private Int32 _CommandB;
        private Int32 _Speed;

        public PlayControlArgs(
            Int32 CommandB,
            Int32 Speed)
        {
            this._CommandB = CommandB;
            this._Speed = Speed;
        }

        /// <summary>
        /// Values are passed through without any check, so any Int32 is accepted.
        /// </summary>
        public Int32 CommandB
        {
            get { return this._CommandB; }
        }
        public Int32 Speed
        {
            get { return this._Speed; }
        }
    }
}
