/*
 * Sets the numeric selection modes for cameras, monitors and recorders, and the delegate shapes
 * that pass a mode with its ids or an enable flag.
 */
namespace CALRIVEX.control.GUI.IPanel
{
    /// <summary>
    /// Backed by short, so each value casts without loss to the short sCMode parameter.
    /// </summary>
    public enum CSelectModeList : short
    {
        CAMERA_ID = 0,
        SELECT_NEXT = 1,
        SELECT_PREVIOUS = 2,
        SELECT_CAMERA_POSITION = 3,
        SELECT_NEXT_HISTORY = 4,
        SELECT_PREVIOUS_HISTORY = 5
    }

    public delegate void CameraSelectHandler(object sender, short sCMode, short sUID, int iCID);

    /// <summary>
    /// Monitor to Select Mode List
    /// </summary>
    public enum MSelectModeList : short
    {
        LOCAL_MONITOR_ID = 0,
        SELECT_NEXT = 1,
        SELECT_PREVIOUS = 2,
    }

    public delegate void MoniSelectHandler(object sender, short sMMode, short sMID);

    // OperatorEnableChange event handler
    public delegate void OperatorEnableChangeHandler(object sender, bool enable);


    /// <summary>
    /// Recorder to Select Mode List
    /// </summary>
    public enum RSelectModeList : short
    {
        /// <summary>
        /// Also short-backed; values 0 to 3.
        /// </summary>
        RECORDER_ID = 0,
        SELECT_NEXT = 1,
        SELECT_PREVIOUS = 2,
        SELECT_DVR_BY_CAMERAID = 3
    }
}
