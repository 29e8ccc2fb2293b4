/*
 * Event data holding a control code and sync mode; stepSetPanel sends 3 or 4 through the
 * STEPSETArgs subclass.
 */
namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// PlayCtlElemEventArg
	/// </summary>
	public class PlayCtlElemEventArg : System.EventArgs {
		/// <summary>
		/// control code
		/// </summary>
		public short controlCode { get; set; }
		public int SyncMode { get; set; }
	}
}
