/*
 * Shows one screen tile with its channel and logical numbers in two text blocks, and turns clicks
 * on its transparent button into a single-click or a double-click event. Each click starts a
 * Windows Forms timer set to the system double-click time. When the timer ticks, it raises the
 * single-click event unless a double click came first. Dispose unhooks and frees the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// MonitorItem에 대한 상호 작용 논리
	/// </summary>
    public partial class MonitorItem : System.Windows.Controls.UserControl, IDisposable
    {
        private System.Windows.Forms.Timer m_ClickTimer = null;
        private string decorderTitle = "";
        private bool isLocked = false;
        /// <summary>
        /// Set by a double click and cleared by the next tick. The second press of a double click
        /// still raises Click and restarts the timer, so this flag keeps that tick from also
        /// raising a single click.
        /// </summary>
        private bool isDClick = false;
        private string monModel = "";

		public event System.Windows.RoutedEventHandler onItemClicked;
		public event MouseButtonEventHandler onItemDClicked;

		public event System.EventHandler<RecvArg> onNotifyLogMessage;

		public MonitorItem()
		{
			this.InitializeComponent();

			this.IsLocked = false;

			this.m_ClickTimer = new System.Windows.Forms.Timer();
			this.m_ClickTimer.Tick += new System.EventHandler(this.m_ClickTimer_Tick);
        }


		#region [Public Property]
		public string ChnlID
		{
            get { return this.PhysicalNo.Text; }
            set { this.PhysicalNo.Text = value; }
        }

        public string LogicalID
        {
            get { return this.MonitorID.Text; }
            set { this.MonitorID.Text = value; }
        }

        public string Title
        {
            get { return decorderTitle; }
            set { decorderTitle = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        public string Model
        {
            get { return monModel; }
            set { monModel = value; }
        }

        #endregion

        #region [Handle Button Event]

        private void m_ClickTimer_Tick(object sender, System.EventArgs e)
        {
			if (this.onNotifyLogMessage != null) this.onNotifyLogMessage(this, new RecvArg("[CALL][MonitorItem] m_ClickTimer_Tick", CALRIVEX.Lib.WriteLog.LogLevel.DEBUG));

            // Stopped first so that one click gives only one tick.
            this.m_ClickTimer.Stop();
            if (!this.isDClick)
            {
                if (this.onItemClicked != null)
                {
                    this.onItemClicked(this, null);
                }
            }
            else
            {
                this.isDClick = false;
            }
        }

        private void Button_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.isDClick = true;
            this.m_ClickTimer.Stop();
            if (this.onItemDClicked != null)
            {
				this.onItemDClicked(this, e);
            }
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Read on every click so the wait follows the current system double-click setting, in
			// milliseconds.
			this.m_ClickTimer.Interval = SystemInformation.DoubleClickTime;
			this.m_ClickTimer.Start();
		}

		#endregion

		#region IDisposable

		protected virtual void Dispose(bool disposing)
		{
			// A new delegate to the same method on this instance compares equal, so this removes
			// the handler added in the constructor.
			this.m_ClickTimer.Tick -= new System.EventHandler(this.m_ClickTimer_Tick);
			this.m_ClickTimer.Dispose();
			this.m_ClickTimer = null;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
        }

        #endregion
    }
}
