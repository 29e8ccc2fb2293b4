/*
 * Defines the argument objects that carry values to event handlers: an error code with text,
 * channel status, a single status, mouse and wheel input, recording times with daylight-saving
 * flags, file-conversion progress and a saved file's name with status. Each class only stores what
 * its constructor or setters receive and hands it back through properties. No class depends on
 * another, and none shares state.
 */
using System;
using CALRIVEX.Lib.Etc;
using CALRIVEX.Lib.Defines;
using CALRIVEX.Lib.XML;
using System.Windows.Forms;
using CALRIVEX.Lib.ipropsapi;

namespace CALRIVEX.Lib.ipropsapi
{
  /// <summary>
  /// Both values are fixed at construction and are read-only afterwards.
  /// </summary>
  public class OnErrorArgs : EventArgs
  {
      private int _errorCode;
      private string _description;

      public OnErrorArgs(int errorCode, string description)
      {
          _errorCode = errorCode;
          _description = description;
      }

      public int errorCode
      {
          get { return _errorCode; }
      }

      public string description
      {
          get { return _description; }
      }
  }

  /// <summary>
  /// The constructor takes nothing, so channel and status stay 0 until a setter assigns them; a
  /// handler reading them earlier gets 0.
  /// </summary>
  public class OnStatusArgs : EventArgs
  {
      private int _channel;
      private int _status;
      public OnStatusArgs()
      {
      }
      public int channel
      {
          get { return _channel; }
          set { _channel = value; }
      }

      public int status
      {
          get { return _status; }
          set { _status = value; }
      }
  }

  /// <summary>
  /// Adds no fields to EventArgs.
  /// </summary>
  public class NONEArgs : EventArgs 
  {
      public NONEArgs() { }
     
  }

  /// <summary>
  /// Unlike OnStatusArgs, this holds only a status and cannot be changed after construction.
  /// </summary>
  public class OnStatus3Args : EventArgs
  {
      private int _status;

      public OnStatus3Args(int status)
      {
          _status = status;
      }

      public int status
      {
          get { return _status; }
      }
  }

  public class OnMouseArgs: EventArgs 
  {
      private short _button;
      private short _shift;
      private int _x;
      private int _y;

      public OnMouseArgs(short button, short shift, int x, int y)
      {
          _button = button;
          _shift = shift;
          _x = x;
          _y = y;
      }

        public short button
        {
          get { return _button; }
        }

        public short shift
        {
          get { return _shift; }
        }

        /// <summary>
        /// x and y have setters while button and shift do not, so a receiver can move the
        /// coordinates, and every holder of the same instance sees the change.
        /// </summary>
        public int x
        {
          set { _x = value; }
          get { return _x; }
        }

        public int y
        {
          get { return _y; }
          set { _y = value; }
        }

}

  /// <summary>
  /// Adds a wheel value to the mouse fields; all five are read-only here.
  /// </summary>
  public class OnMouseWArgs: EventArgs
  {
      private short _button;
      private short _shift;
      private short _wheel;
      private int _x;
      private int _y;
	  
	public OnMouseWArgs(short button, short shift, short wheel, int x, int y)
      {
          _button = button;
          _shift = shift;
          _wheel = wheel;
          _x = x;
          _y = y;
      }

        public short button
        {
          get { return _button; }
        }

        public short shift
        {
          get { return _shift; }
        }

        public short wheel
        {
            get { return _wheel; }
        }

        public int x
        {
          get { return _x; }
        }

        public int y
        {
          get { return _y; }
        }
}

  public class OnRecordStatusArg : EventArgs 
  {

      private string _nextRecTime;
      private int _recType; 
      private string _timeDate;
      private int _isDst;
      private int _isDstNext;
	  
	  /// <summary>
	  /// The parameter order is recType, timeDate, isDst, nextRecTime, isDstNext, so each flag
	  /// follows its time string; swapping the two strings still compiles because both are string.
	  /// </summary>
	  public OnRecordStatusArg(int recType, string timeDate, int isDst, string nextRecTime, int isDstNext)
      {
          _recType = recType;
          _timeDate = timeDate;
          _nextRecTime = nextRecTime;
          _isDst = isDst;
          _isDstNext = isDstNext;
      }

      /// <summary>
      /// Both time strings are writable, while recType and the two flags stay fixed.
      /// </summary>
      public string nextRecTime 
      {
        get { return _nextRecTime; }
        set { _nextRecTime = value; }
    }

    public int recType 
    {
        get { return _recType; }
    }

    public string timeDate 
    {
        get { return _timeDate; }
        set { _timeDate = value; }
    }

    /// <summary>
    /// The flags are int, not bool, so any integer passes through unchanged.
    /// </summary>
    public int isDst 
    {
        get { return _isDst; }
    }
    
    public int isDstNext 
    {
        get { return _isDstNext; }
    }

}
}

namespace CALRIVEX.Lib.ipropsapi
{
  public class OnConvertFileEventArgs : EventArgs
  {
      private int _fileNo;
      private int _progress;

      /// <summary>
      /// progress is stored as given, with no range check.
      /// </summary>
      public OnConvertFileEventArgs(int fileNo, int progress)
      {
          _fileNo = fileNo;
          _progress = progress;
      }

      public int fileNo
      {
          get { return _fileNo; }
      }

      public int progress
      {
          get { return _progress; }
      }
  }

  public class OnSaveFileEventArgs : EventArgs
  {
      private string _fileName;
      private int _status;

      /// <summary>
      /// fileName is stored as given, including null.
      /// </summary>
      public OnSaveFileEventArgs(string fileName, int status)
      {
          _fileName = fileName;
          _status = status;
      }

      public string fileName
      {
          get { return _fileName; }
      }

      public int status
      {
          get { return _status; }
      }
  }
}
