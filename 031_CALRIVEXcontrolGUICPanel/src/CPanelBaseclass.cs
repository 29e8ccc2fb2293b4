/*
 * Event argument types that carry camera control values: focus, zoom and iris; receiver control;
 * presets; menu codes; back focus; and fog compensation. Each is a plain property bag with no
 * logic.
 */
using System;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.CPanel
{
    public class CameraCtlElemEventArg : System.EventArgs
    {
        public short Focus { get; set; }
        public short Zoom { get; set; }
        public short iris { get; set; }
    }

    public class CameraRcvrCtlElemEventArg : System.EventArgs
    {
        public short ControlType { get; set; }
        public bool ControlCode { get; set; }
    }

    public class CamPresetElemEventArg : System.EventArgs
    {
        public short PresetMode { get; set; }
        public short PresetNumber { get; set; }

        public bool PositionSet { get; set; }
    }

    public class CameraMenuCtlElemEventArg : System.EventArgs
    {
        public short MenuCode { get; set; }
    }

    public class CameraBackFocusCtlElemEventArg : System.EventArgs
    {
        public short ControlType { get; set; }
        public short ControlCode { get; set; }
    }

    public class CameraCtlFogCompEventArg : System.EventArgs
    {
        /// <summary>
        /// Control is a plain Int16 and not typed as Control_Enum, so senders and receivers must
        /// cast between the two.
        /// </summary>
        public Int16 Control { get; set; }

        public Int16 Level { get; set; }

        /// <summary>
        /// The members take their implicit values in order: none is 0, off is 1, on is 2 and reset
        /// is 3.
        /// </summary>
        public enum Control_Enum : short
        {
            none,
            off,
            on,
            reset,
        };
    }
}
