namespace CALRIVEX.control.GUI.PBPanel {
	/// <summary>
	/// STEPSETArgs
	/// </summary>
	public class STEPSETArgs : PlayCtlElemEventArg {
		/// <summary>
		/// Step
		/// </summary>
		public int Step { get; set; }
	}
}
