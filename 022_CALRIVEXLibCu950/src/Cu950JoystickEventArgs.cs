using System;
using System.Threading;


namespace CALRIVEX.Lib.Cu950
{
	/// <summary>
	/// EventArgs: Cu950 Joystick
	/// </summary>
	public class Cu950JoystickEventArgs : EventArgs
	{
		#region Fields

		private int _pan;
		private int _tilt;
		private int _zoom;
		private string _direct;
		private ThreadStatus _thread;

		#endregion

		#region Properties

		public int Pan
		{
			get { return _pan; }
		}

		public int Tilt
		{
			get { return _tilt; }
		}

		public int Zoom
		{
			get { return _zoom; }
		}

		public string Direct
		{
			get { return _direct; }
		}

		public ThreadStatus Thread
		{
			get { return _thread; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Cu950JoystickEventArgs"/> class.
		/// </summary>
		/// <param name="pan">Pan</param>
		/// <param name="tilt">Tilt</param>
		/// <param name="zoom">Zoom</param>
		/// <param name="direct">Direct</param>
		public Cu950JoystickEventArgs(int pan, int tilt, int zoom, string direct)
		{
			_pan = pan;
			_tilt = tilt;
			_zoom = zoom;
			_direct = direct;

			if(string.Compare(System.Threading.Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
				_thread = ThreadStatus.Inside;
			else
				_thread = ThreadStatus.Outside;
		}

		#endregion

	}  // end Cu950JoystickEventArgs
}
