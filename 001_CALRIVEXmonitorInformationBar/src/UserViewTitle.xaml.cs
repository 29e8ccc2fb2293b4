/*
 * Backs a WPF title bar: most properties pass visibility, brush or text straight to named XAML
 * elements, and setPlayState controls the playback marks. The control keeps the last state and
 * step in two fields so each call can hide the old mark before showing the new one. Callers should
 * change play marks only through setPlayState, or the stored fields and the visible marks drift
 * apart. Only the time text getter switches threads; every other member touches elements directly
 * and so must run on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CALRIVEX.monitor.InformationBar
{
	/// <summary>
	/// The numeric values matter: setPlayState takes plain ints and compares them against casts of
	/// these members, so a caller passing 4 selects FF.
	/// </summary>
	public enum PlayState
	{
		Live = 0,
		Play = 1,
		Reverse = 2,
		Pause = 3,
		FF = 4,
		Rew = 5
	};

    public partial class UserViewTitle : UserControl
    {
		/// <summary>
		/// Starts at Live, which has no mark, so the first setPlayState call has nothing to hide.
		/// </summary>
		int	playStatus = (int)PlayState.Live;
		/// <summary>
		/// The speed step paired with playStatus; it is read only when the stored state is FF or
		/// Rew, to choose which step mark to hide.
		/// </summary>
		int	playStep;

		public UserViewTitle()
		{
			this.InitializeComponent();
		}

		#region TITLE_BAR_PROPERTY

		/// <summary>
		/// 타이틀 백그라운드 색 설정
		/// </summary>
        public Brush UCTitleColor
        {
            get
            {
                return TitleGrid.Background;
            }
            set
            {
                // Sets the brush of the whole grid, which lies behind both the time text and the
                // marks.
                TitleGrid.Background = value;
            }
        }

		/// <summary>
		/// 시각 표시 레이블 값 프로퍼티
		/// </summary>
		public string strTimeDate
		{
			get
			{
				string strVal = null;
				// Reading Text from a thread other than the UI thread would throw, so the read is
				// marshalled. Invoke blocks until the lambda has run, so strVal is filled before
				// it is returned.
				if(lblTime.Dispatcher.CheckAccess())
				{
					strVal = lblTime.Text;
				}
				else
				{
					Action f = () => { strVal = lblTime.Text; };
					lblTime.Dispatcher.Invoke(DispatcherPriority.Render, f);
				}

				return strVal;
			}
			set
			{
				// Unlike the getter, this does not marshal, so the value must be set from the UI
				// thread.
				lblTime.Text = value;
			}
		}

		/// <summary>
		/// 시각 표시 레이블 글씨 색상
		/// </summary>
		public Brush TimeDateForeColor
		{
			get
			{
				return lblTime.Foreground;
			}
			set
			{
				lblTime.Foreground = value;
			}
		}

		/// <summary>
		/// 시각 표시 레이블 보였는지 라벨
		/// </summary>
		public Visibility strTimeDate_Visible
		{
			get
			{
				return lblTime.Visibility;
			}
			set
			{
				lblTime.Visibility = value;
			}
		}
		#endregion	//	#region TITLE_BAR_PROPERTY

		/// <summary>
		/// 에러 상태(불량화소등)
		/// </summary>
		public Visibility ErrorMark_Visible
		{
			get { return this.ErrorMark.Visibility; }
			set { this.ErrorMark.Visibility = value; }
		}

		#region Image Mark

		/// <summary>
		/// Receiver Sync Mark
		/// </summary>
        public Visibility Sync_Mark_Visible
		{
			get { return this.MarkSync.Visibility; }
			set { this.MarkSync.Visibility = value; }
		}

		/// <summary>
		/// AudioRcvMark
		/// </summary>
        public Visibility AudioRcvMark_Visible
		{
			get { return this.AudioRcvMark.Visibility; }
			set { this.AudioRcvMark.Visibility = value; }
		}

		/// <summary>
		/// AudioSndMark
		/// </summary>
        public Visibility AudioSndMark_Visible
        {
			get { return this.AudioSndMark.Visibility; }
			set { this.AudioSndMark.Visibility = value; }
		}

		/// <summary>
		/// AudioRcvErrorMark
		/// </summary>
        public Visibility AudioRcvErrorMark_Visible
        {
			get { return this.AudioRcvErrorMark.Visibility; }
			set { this.AudioRcvErrorMark.Visibility = value; }
		}

		/// <summary>
		/// AudioSndErrorMark
		/// </summary>
        public Visibility AudioSndErrorMark_Visible
        {
			get { return this.AudioSndErrorMark.Visibility; }
			set { this.AudioSndErrorMark.Visibility = value; }
		}

		/// <summary>
		/// Connecting icon
		/// </summary>
        public Visibility ConnectingMark_Visible
        {
			get { return this.ConnectingMark.Visibility; }
			set { this.ConnectingMark.Visibility = value; }
		}

		#endregion	//	#region Image Mark

		/// <summary>
		/// Hides the mark for the stored state and step, shows the mark for the new ones, then
		/// stores them. The hide must come first because it reads the old fields. Example: going
		/// from FF step 3 to Rew step 2 hides FF3Mark, then shows Rew2Mark. A state, or a step
		/// outside 1 to 7, that matches no case changes no mark.
		/// </summary>
		public void setPlayState(int state, int step)
		{
			//	기존 mark clear
			switch(playStatus)
			{
			case (int)PlayState.Live:				//	1. Live
				break;

			case (int)PlayState.Play:				//	2. Play
				this.PlayMark.Visibility = Visibility.Hidden;
				break;
			case (int)PlayState.Reverse:			//	3. Reverse
				this.ReverseMark.Visibility = Visibility.Hidden;
				break;

			case (int)PlayState.Pause:				//	4. Pause
				this.PauseMark.Visibility = Visibility.Hidden;
				break;

			case (int)PlayState.FF:					//	5. FF
				// The step is needed here because each speed step has its own image. Hiding only
				// FFMark would leave, for example, FF5Mark showing.
				switch(this.playStep)
				{
				case 1:
					this.FFMark.Visibility = Visibility.Hidden;
					break;
				case 2:
					this.FF2Mark.Visibility = Visibility.Hidden;
					break;
				case 3:
					this.FF3Mark.Visibility = Visibility.Hidden;
					break;
				case 4:
					this.FF4Mark.Visibility = Visibility.Hidden;
					break;
				case 5:
					this.FF5Mark.Visibility = Visibility.Hidden;
					break;
				case 6:
					this.FF6Mark.Visibility = Visibility.Hidden;
					break;
				case 7:
					this.FF7Mark.Visibility = Visibility.Hidden;
					break;
				}
				break;

			case (int)PlayState.Rew:				//	6. Rew
				switch(this.playStep)
				{
				case 1:
					this.RewMark.Visibility = Visibility.Hidden;
					break;
				case 2:
					this.Rew2Mark.Visibility = Visibility.Hidden;
					break;
				case 3:
					this.Rew3Mark.Visibility = Visibility.Hidden;
					break;
				case 4:
					this.Rew4Mark.Visibility = Visibility.Hidden;
					break;
				case 5:
					this.Rew5Mark.Visibility = Visibility.Hidden;
					break;
				case 6:
					this.Rew6Mark.Visibility = Visibility.Hidden;
					break;
				case 7:
					this.Rew7Mark.Visibility = Visibility.Hidden;
					break;
				}
				break;
			}

			//	새 mark 설정
			switch(state)
			{
			// Live has no mark of its own, so after the clear above no play mark is shown.
			case (int)PlayState.Live:				//	1. Live
				break;

			case (int)PlayState.Play:				//	2. Play
				this.PlayMark.Visibility = Visibility.Visible;
				break;
			case (int)PlayState.Reverse:			//	3. Reverse
				this.ReverseMark.Visibility = Visibility.Visible;
				break;

			case (int)PlayState.Pause:				//	4. Pause
				this.PauseMark.Visibility = Visibility.Visible;
				break;

			case (int)PlayState.FF:					//	5. FF
				switch(step)
				{
				case 1:
					this.FFMark.Visibility = Visibility.Visible;
					break;
				case 2:
					this.FF2Mark.Visibility = Visibility.Visible;
					break;
				case 3:
					this.FF3Mark.Visibility = Visibility.Visible;
					break;
				case 4:
					this.FF4Mark.Visibility = Visibility.Visible;
					break;
				case 5:
					this.FF5Mark.Visibility = Visibility.Visible;
					break;
				case 6:
					this.FF6Mark.Visibility = Visibility.Visible;
					break;
				case 7:
					this.FF7Mark.Visibility = Visibility.Visible;
					break;
				}
				break;

			case (int)PlayState.Rew:				//	6. Rew
				switch(step)
				{
				case 1:
					this.RewMark.Visibility = Visibility.Visible;
					break;
				case 2:
					this.Rew2Mark.Visibility = Visibility.Visible;
					break;
				case 3:
					this.Rew3Mark.Visibility = Visibility.Visible;
					break;
				case 4:
					this.Rew4Mark.Visibility = Visibility.Visible;
					break;
				case 5:
					this.Rew5Mark.Visibility = Visibility.Visible;
					break;
				case 6:
					this.Rew6Mark.Visibility = Visibility.Visible;
					break;
				case 7:
					this.Rew7Mark.Visibility = Visibility.Visible;
					break;
				}
				break;
			}

			//	상태 저장
			this.playStatus = state;
			// These are stored even when no case matched, and the next call clears marks using
			// these values.
			this.playStep = step;
		}

		/// <summary>
		/// Read-only, so the state can change only through setPlayState, which keeps the fields and
		/// the marks in step.
		/// </summary>
		public int	PlayStatus
		{
			get { return playStatus; }
		}

		public int	PlayStep
		{
			get { return playStep; }
		}
    }
}
