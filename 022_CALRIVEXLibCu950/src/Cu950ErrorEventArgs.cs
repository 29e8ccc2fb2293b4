using System;
using System.Threading;


namespace CALRIVEX.Lib.Cu950
{
	/// <summary>
	/// EvenArgs: Cu950 Error
	/// </summary>
	public class Cu950ErrorEventArgs : EventArgs
	{
		#region Fields

		private ErrorType _err;
		private ThreadStatus _thread;

		#endregion

		#region Properties

		public ErrorType Error
		{
			get { return _err; }
		}

		public ThreadStatus Thread
		{
			get { return _thread; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Cu950ErrorEventArgs"/> class.
		/// </summary>
		/// <param name="err">Error</param>
		public Cu950ErrorEventArgs(ErrorType err)
		{
			_err = err;

			if(string.Compare(System.Threading.Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
				_thread = ThreadStatus.Inside;
			else
				_thread = ThreadStatus.Outside;
		}

		#endregion

	}  // end Cu950ErrorEventArgs
}
