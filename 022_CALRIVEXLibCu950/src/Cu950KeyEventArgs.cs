using System;
using System.Threading;


namespace CALRIVEX.Lib.Cu950
{
	/// <summary>
	/// EventArgs: Cu950 Key Pressed
	/// </summary>
	public class Cu950KeyEventArgs : EventArgs
	{
		#region Fields

		private Cu950Function _code;
		private long _number;
		private DateTime _dttm;
		private ThreadStatus _thread;

		#endregion

		#region Properties

		public Cu950Function Code
		{
			get { return _code; }
		}

		public long Number
		{
			get { return _number; }
		}

		public DateTime SearchDttm
		{
			get { return _dttm; }
		}

		public ThreadStatus Thread
		{
			get { return _thread; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Cu950KeyEventArgs"/> class.
		/// </summary>
		/// <param name="code">Cu950 Function</param>
		/// <param name="number">Searching Number</param>
		public Cu950KeyEventArgs(Cu950Function code, long number)
		{
			_code = code;
			_number = number;
			_dttm = DateTime.MaxValue;

			if(string.Compare(System.Threading.Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
				_thread = ThreadStatus.Inside;
			else
				_thread = ThreadStatus.Outside;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cu950KeyEventArgs"/> class.
		/// </summary>
		/// <param name="code">Cu950 Function</param>
		/// <param name="searchDttm">Searching Date Time</param>
		public Cu950KeyEventArgs(Cu950Function code, DateTime searchDttm)
		{
			_code = code;
			_number = -1;
			_dttm = searchDttm;

			if(string.Compare(System.Threading.Thread.CurrentThread.Name, "CU950ReadTimerThread") == 0)
				_thread = ThreadStatus.Inside;
			else
				_thread = ThreadStatus.Outside;
		}

		#endregion
	}  // end Cu950KeyEventArgs
}
