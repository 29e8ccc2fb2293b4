/*
 * Hosts the fire-alarm panel and connects it to one network client per fire alarm unit listed in
 * XML_INFO. UpdateFireAlarmUnits stops everything and rebuilds the clients from XML_INFO. Start
 * then starts those clients and a one-minute retry timer, and Stop or Terminate tears both down
 * and clears the panel. Client events flow inward: list changes go to FRPanel for display and are
 * repackaged as FireAlarmListChanged, while count changes are summed over all clients into
 * FRCounters. Panel events flow outward: acknowledge, reset and fault commands go to the clients,
 * and video, download, error, log-query and help events are re-raised to the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using PEW.FSTE.IMsgDev;
using PEW.FSTE.Types;
using PEW.FSTE.Deviation;

using PEW.FSTE.IO.EBLClient;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// FireBaseWindow.xaml の相互作用ロジック
    /// </summary>
	public partial class FireBaseWindow : UserControl
	{
		#region public property
	    /// <summary>
		/// Time span in milli second
		/// </summary>
		private int Retry_TIMER_INTERVAL 
		{get{ return 60*1000;}}// 60 second
		/// <summary>
		/// Server Info object includes infomation lists of ASM541300
		/// </summary>
		public XMLServerInfo XML_INFO { get; set; }
		#endregion
		public FireBaseWindow()
		{
			this.InitializeComponent();

			// Runs after InitializeComponent so that FRPanel, which SetupEventsOfChild subscribes
			// to, is already set up; these subscriptions are made only here and are kept for the
			// window's lifetime.
			this.SetupEventsOfChild();
		}

        /// <summary>
        /// Log Output Event
        /// </summary>
        public event EventHandler onLogOutput;

		// Pass on logMes from FireBasePanel
        private void FRPanel_onLogOutput(object sender, EventArgs e)
        {
            // The panel passes the log text as the sender object with no event data, so sender is
            // cast to string; a non-string sender would throw InvalidCastException.
            string logMes = (string)sender;
            this.LogOutPut(logMes);
        }

        // Pass on logMes from EBLNetClient
        private void eblc_onLogOutput(object sender, EventArgs e)
        {
            // Clients follow the same convention as the panel: the message travels in sender.
            string logMes = (string)sender;
            this.LogOutPut(logMes);
        }

        // Execute onLogOutput event
        private void LogOutPut(string logMes)
        {
            // The text is re-raised as the sender with null event data, the same convention the
            // handlers above rely on; with no subscriber the message is dropped.
            if (this.onLogOutput != null)
            {
                this.onLogOutput(logMes, null);
            }
        }

        #region VideoControl

        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);
        /// <summary>
        /// VideoControlイベント
        /// </summary>
        public event VideoControlEventHandler VideoControl;

        /// <summary>
        /// Four panel events share this handler (alarm, fault, general event log and fire-alarm
        /// event log), so the host sees a single VideoControl event with this window as sender.
        /// </summary>
        private void FRPanel_VideoControl(object sender, VideoControlEventArgs e)
        {
            this.OnVideoControl(e);
        }

        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (this.VideoControl != null)
            {
                this.VideoControl(this, e);
            }
        }


        #endregion

        #region FireAlarm Control
        private void FRPanel_FireAlarmControl(object sender, FireAlarmControlEventArgs e)
        {
            // Null arguments return before anything is logged.
            if (e == null) return;
            this.LogOutPut("[FIRE:CALL]FRPanel_FireAlarmControl in FireBaseWindow");
            // Only Ack and Reset are acted on; any other control value falls through the switch
            // after the log line has been written.
            switch (e.control)
            {
                case eFireAlarmControls.Ack:
                    this.AAAckFireAlarm();
                    break;
                case eFireAlarmControls.Reset:
                    this.ResetFireAlarm(e.unitId, e.zone, e.addr);
                    break;
            }

        }

        private List<EBLNetClient> clientList = new List<EBLNetClient>();
        private void AAAckFireAlarm()
        {
            // Acknowledge goes to every client, whatever unit the panel event named; null entries
            // in the list are skipped.
            foreach (EBLNetClient eblc in this.clientList)
            {
                if (eblc != null)
                {
                    eblc.AAAckFireAlarm();
                }
            }
        }

        private void ResetFireAlarm(int unitID, int zone, int address)
        {
            // All three identifiers must be positive; e.g. unitID 0 or zone -1 logs the message
            // and returns before any client is touched.
            if ((unitID <= 0) ||
                (zone <= 0) ||
                (address <= 0))
            {
                this.LogOutPut("[FIRE:CALL]ResetFireAlarm in FireBaseWindow: Invalid param value. Ignore.");
                return;
            }
            // Only the first client whose UnitID matches gets the reset; with no match nothing is
            // sent and nothing is logged.
            foreach (EBLNetClient eblc in this.clientList)
            {
                if (eblc != null)
                {
                    if (eblc.UnitID == unitID)
                    {
                        eblc.ResetFireAlarm(zone, address);
                        break;
                    }
                }

            }
        }
        #endregion

        #region FaultControl
        private void FRPanel_FaultControl(object sender, FaultControlEventArgs e)
        {
            if (e == null) return;
            this.LogOutPut("[FIRE:CALL]FRPanel_FaultControl in FireBaseWindow");
            // Only Ack is handled for faults; other values do nothing after the log line.
            switch ( e.control)
            {
                case eFaultControls.Ack:
                    this.AckFault( e.unitId, e.iDev );
                    break;
            }
        }

        private void AckFault(int unitID, IDeviation iDev)
        {
            // As with reset, the deviation goes only to the first client of the matching unit; an
            // unknown unitID is silently ignored.
            foreach (EBLNetClient eblc in this.clientList)
            {
                if (eblc != null)
                {
                    if (eblc.UnitID == unitID)
                    {
                        eblc.AckFault(iDev);
                        break;
                    }
                }
            }
        }
        #endregion

        #region DownloadControl

        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);
        /// <summary>
        /// FRDownloadControl Event
        /// </summary>
        public event FRDownloadControlEventHandler FRDownloadControl;

        private void FRPanel_DownloadControl(object sender, FRDownloadParamEventArgs e)
        {
            this.OnDownloadControl(e);
        }

        protected virtual void OnDownloadControl(FRDownloadParamEventArgs e)
        {
            if (this.FRDownloadControl != null)
            {
                this.FRDownloadControl(this, e);
            }
        }

        public event EventHandler FRDownloadCancel;
        private void FRPanel_DownloadCancel(object sender, EventArgs e)
        {
            // The panel's own EventArgs are not passed on; the host always receives
            // EventArgs.Empty with this window as sender.
            this.OnDownloadCancel(EventArgs.Empty);
        }

        protected virtual void OnDownloadCancel(EventArgs e)
        {
            if (this.FRDownloadCancel != null)
            {
                this.FRDownloadCancel(this, e);
            }
        }

        public delegate void FireAlarmListChangedEventHandler(object sender, FireAlarmListEventArgs e);
        /// <summary>
        /// FireAlarmListChanged Event
        /// </summary>
        public event FireAlarmListChangedEventHandler FireAlarmListChanged;

        /// <summary>
        /// Called from two places: after a client list change and from ReSendFireAlarm on each
        /// retry tick.
        /// </summary>
        public virtual void OnFireAlarmListChanged(FireAlarmListEventArgs e)
        {
            if (this.FireAlarmListChanged != null)
            {
                this.FireAlarmListChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// update fire alarm list
        /// </summary>
        /// <param name="e"></param>
        private void ExecFireAlarmListChangedEvent( AlarmListChangedEventArgs e)
        {
            // Builds a snapshot of every current alarm of the unit, not just the changed one, and
            // uses the flags to mark which entry caused the change.
            FireAlarmListEventArgs fire_alarm_list = new FireAlarmListEventArgs();
            fire_alarm_list.FAUnitID = e.UnitID;
            fire_alarm_list.IPA = e.FireUnitIPA;
            fire_alarm_list.FireAlarmList = new List<FireAlarmListItem>();
            for (int idx = 0; idx < e.Alarms.Count; idx++)
            {
                IAlarm alarm = e.Alarms[idx];
                FireAlarmListItem fa_item = new FireAlarmListItem();
                fa_item.UnitID = e.UnitID;
                fa_item.Zone = alarm.Zone;
                fa_item.Addr = alarm.Address;
                // The alarm state is carried as its ToString text.
                fa_item.State = alarm.State.ToString();
                fa_item.TimeStamp = alarm.TimeStamp;
                // Reset marks every item as added and updated; ItemAdded marks only the item at
                // list_NewIndex as added, and ItemChanged marks only that item as updated. E.g.
                // three alarms with ItemChanged and list_NewIndex 1 give fUpdated false, true,
                // false and fAdded false for all. Other change types leave both flags false.
                switch (e.list_ListChangedType)
                {
                    case System.ComponentModel.ListChangedType.Reset:
                        fa_item.fAdded = true;
                        fa_item.fUpdated = true;
                        break;
                    case System.ComponentModel.ListChangedType.ItemAdded:
                        if ( idx == e.list_NewIndex )
                        {
                            fa_item.fAdded = true;
                        }
                        else
                        {
                            fa_item.fAdded = false;
                        }
                        fa_item.fUpdated = false;
                        break;
                    case System.ComponentModel.ListChangedType.ItemChanged:
                        if (idx == e.list_NewIndex)
                        {
                            fa_item.fUpdated = true;
                        }
                        else
                        {
                            fa_item.fUpdated = false;
                        }
                        fa_item.fAdded = false;
                        break;
                    default:
                        fa_item.fAdded = false;
                        fa_item.fUpdated = false;
                        break;
                }
                fire_alarm_list.FireAlarmList.Add(fa_item);
            }
            // Raised synchronously, so all handlers run before eblc_AlarmListChanged empties
            // e.Alarms.
            this.OnFireAlarmListChanged(fire_alarm_list);
        }

        #region FRSErrorEvent

        //FRS Error Event
        public event EventHandler<FRSErrorEventArg> FRSErrorEvent;

        private void FRPanel_FRSErrorEvent(object sender, FRSErrorEventArg e)
        {
            this.OnFRSErrorEvent(e);
        }

        protected virtual void OnFRSErrorEvent(FRSErrorEventArg e)
        {
            if (this.FRSErrorEvent != null)
            {
                this.FRSErrorEvent(this, e);
            }
        }
        #endregion FRSErrorEvent

        #region FRSAlarmlogQueryEvent

        //FRS Alarm log Query Event
        public event EventHandler<FRSAlarmlogEventArg> FRSAlarmlogQuery;

        private void FRPanel_FRSAlarmlogQuery(object sender, FRSAlarmlogEventArg e)
        {
            this.OnFRSAlarmlogQueryEvent(e);
        }

        protected virtual void OnFRSAlarmlogQueryEvent(FRSAlarmlogEventArg e)
        {
            if (this.FRSAlarmlogQuery != null)
            {
                this.FRSAlarmlogQuery(this, e);
            }
        }
        #endregion FRSAlarmlogQueryEvent


        #region Init of setting

        public void SetDayFormat(int DayType, int TimeType)
        {
            this.FRPanel.SetDayFormat(DayType, TimeType);
        }

        public void SetCulture(int langType)
        {
            this.FRPanel.SetCulture(langType);
        }



        /// <summary>
        /// set visibility
        /// </summary>
        /// <param name="isVisible"></param>
        public void DisplayWindow(bool isVisible)
        {
            // This control is made visible whichever value is passed; showing or hiding the
            // content is left to FRPanel.DisplayWindow.
            this.Visibility = Visibility.Visible;
            this.FRPanel.DisplayWindow(isVisible);
        }

        /// <summary>
        /// Items in Filter list are setup
        /// </summary>
        public void InitDisplayItems()
        {
            this.FRPanel.InitDisplayItems();
        }

        /// <summary>
        /// Data in items are setup from XML file
        /// </summary>
        public void SetupDataFromXML()
        {
            // XML_INFO must be set before this call: the panel gets the same object, and the
            // clients are then rebuilt from it.
            this.FRPanel.XML_INFO = this.XML_INFO;
            this.FRPanel.SetupDataFromXML();

            // Rebuilding stops monitoring, so Start must be called again afterwards to connect the
            // new clients.
            this.UpdateFireAlarmUnits();
        }

        #endregion

        #region Control
        /// <summary>
        /// Update Fire Alarm Units
        /// </summary>
        public void UpdateFireAlarmUnits()
        {
            this.LogOutPut("[FIRE:CALL]UpdateFireAlarmUnits in FireBaseWindow Called.");
            // Stop first clears the old clients, counters and tables, so each call starts from an
            // empty clientList and no duplicate clients build up. It also resets _fStarted, so the
            // clients created here stay unstarted until Start.
            this.Stop();
            try
            {
                // If XML_INFO or its list is null, or creating a client throws, the exception is
                // logged and the remaining units are skipped; clients already added stay in
                // clientList.
                foreach (FireAlarmUnitInfo fau in this.XML_INFO.fireAlarmUnitInfoList)
                {
                    this.CreateEBLNetClient(
                    fau.fireAlarmUnitID,
                    fau.IPA,
                    fau.port,
                    fau.originID,
                    fau.LicenseKey,
                    fau.Version);

                }
            }
            catch (Exception ex)
            {
                this.LogOutPut("[FIRE:Exception]UpdateFireAlarmUnits in FireBaseWindow: Error:" + ex.Message);
            }
        }

        /// <summary>
        /// start to monitor fire point
        /// </summary>
        public void Start()
        {
            this.LogOutPut("[FIRE:CALL]Start in FireBaseWindow Called.");
            // A second Start while running is ignored, so no second retry timer is created; only
            // Terminate clears the flag.
            if ( this._fStarted )
            {
                this.LogOutPut("[FIRE:CALL]Start in FireBaseWindow: Already started. Ignore");
                return;
            }
            // Only clients already built by UpdateFireAlarmUnits are started; with an empty list
            // only the timer starts, and its ticks do nothing.
            for (int idx = 0; idx < this.clientList.Count; idx++)
            {
                this.clientList[idx].Start();
            }
            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // retries and alarm re-sends run there rather than on a pool thread.
            this.RetryTimer = new System.Windows.Threading.DispatcherTimer();
            // Retry_TIMER_INTERVAL is 60*1000 = 60000 ms, so RetryTimer_Tick runs once a minute.
            this.RetryTimer.Interval = TimeSpan.FromMilliseconds(this.Retry_TIMER_INTERVAL);
            this.RetryTimer.Tick += new EventHandler(RetryTimer_Tick);
            this.RetryTimer.Start();
            this._fStarted = true;
        }
        private DispatcherTimer RetryTimer;

        private bool _fStarted = false;
        private void frbwin_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// set event handler of child controls
        /// </summary>
        private void SetupEventsOfChild()
        {
            // Each panel event is paired with a relay or command handler in this class.
            this.FRPanel.onLogOutput += this.FRPanel_onLogOutput;
            this.FRPanel.AlarmVideoControl += this.FRPanel_VideoControl;
            this.FRPanel.FaultVideoControl += this.FRPanel_VideoControl;
            this.FRPanel.EvLogGeneralVideoControl += this.FRPanel_VideoControl;
            this.FRPanel.EvLogFireAlarmVideoControl += this.FRPanel_VideoControl;
            this.FRPanel.FireAlarmControl += this.FRPanel_FireAlarmControl;
            this.FRPanel.FaultControl += this.FRPanel_FaultControl;
            this.FRPanel.EvLogFRDownloadControl += this.FRPanel_DownloadControl;
            this.FRPanel.EvLogFRDownloadCancel += this.FRPanel_DownloadCancel;
            this.FRPanel.FRSErrorEvent += this.FRPanel_FRSErrorEvent;
            this.FRPanel.FRSAlarmlogQuery += this.FRPanel_FRSAlarmlogQuery;
            this.FRPanel.onHelpClick += this.FRPanel_onHelpClick;
        }

        /// <summary>
        /// create EBLNetClient and add to list
        /// </summary>
        /// <param name="unitid"></param>
        /// <param name="ipaddr"></param>
        /// <param name="port"></param>
        /// <param name="originId"></param>
        /// <param name="strLicenseKey"></param>
        /// <param name="version"></param>
        private void CreateEBLNetClient(
            int unitid, 
            string ipaddr, 
            int port, 
            int originId, 
            string strLicenseKey,
            string version)
        {
            this.LogOutPut("[FIRE:CALL]CreateEBLNetClient in FireBaseWindow Called.");
            // UnitID is the key that ResetFireAlarm and AckFault match on, so of two units with
            // the same ID only the first in the list receives commands.
            EBLNetClient eblc = new EBLNetClient(version, ipaddr, port);
            eblc.UnitID = unitid;
            eblc.OriginId = originId;
            eblc.LicenseKey = strLicenseKey;

            // These nine subscriptions are mirrored one for one in ClearAllClient; an event added
            // here without a matching removal there stays attached after the client is discarded.
            eblc.onLogOutput += new EventHandler(this.eblc_onLogOutput);
            eblc.AlarmListChanged += new EBLNetClient.AlarmListChangedEventHandler(this.eblc_AlarmListChanged);
            eblc.AlarmCountChanged += new EventHandler(this.eblc_AlarmCountChanged);

            eblc.PreAlarmCountChanged += new EventHandler(this.eblc_PreAlarmCountChanged);
            eblc.FaultListChanged += new EBLNetClient.FaultListChangedEventHandler(this.eblc_FaultListChanged);
            eblc.FaultCountChanged += new EventHandler(this.eblc_FaultCountChanged);
            eblc.ActiveInterlockingsChanged += new EBLNetClient.ActiveInterlockingsEventHandler(this.eblc_ActiveInterlockingsChanged);
            eblc.InterlockCountChanged += new EventHandler(this.eblc_InterlockCountChanged);
            eblc.ConnectStateChanged += new EBLNetClient.ConnectStateChangedEventHandler(this.eblc_ConnectStateChanged);
            // The client is added unstarted; Start, or later the retry timer, starts it.
            this.clientList.Add(eblc);
        }

        public event ConnectStateChangedEventHandler ConnectStateChanged;
        public delegate void ConnectStateChangedEventHandler(object sender, ConnectStateChangedEventArgs e);

        private void eblc_ConnectStateChanged(object sender, ConnectStateChangedEventArgs e)
        {
            // The host receives this window, not the client, as sender.
            this.OnConnectStateChanged(e);
        }
        public virtual void OnConnectStateChanged(ConnectStateChangedEventArgs e)
        {
            if (this.ConnectStateChanged != null)
            {
                this.ConnectStateChanged(this, e);
            }
        }

        private void eblc_FaultCountChanged(object sender, EventArgs e)
        {
            // The total is recomputed from every client rather than adjusted by the sender's
            // change; e.g. units reporting 2 and 3 faults give FaultCount 5.
            long count = 0;
            for (int i = 0; i < this.clientList.Count; i++)
            {
                count = count + this.clientList[i].FaultsCount;
            }
            this.FRCounters.FaultCount = count;
        }

        private void eblc_FaultListChanged(object sender, FaultListChangedEventArgs e)
        {
            if (e != null)
            {
                // The panel is updated first, so UpdateFault must copy whatever it keeps: once it
                // returns, the same list is emptied and detached from the event data.
                this.FRPanel.UpdateFault(e);
                e.Faults.Clear();
                e.Faults = null;
                // Nulling the parameter affects only this local reference.
                e = null;
            }
        }

        private void eblc_AlarmCountChanged(object sender, EventArgs e)
        {
            // Same whole-list sum as the fault count, here over AlarmCount.
            long count = 0;
            for (int i = 0; i < this.clientList.Count; i++)
            {
                count = count + this.clientList[i].AlarmCount;
            }
            this.FRCounters.AlarmCount = count;
        }

        private void eblc_PreAlarmCountChanged(object sender, EventArgs e)
        {
            // Same whole-list sum, over PreAlarmCount.
            long count = 0;
            for (int i = 0; i < this.clientList.Count; i++)
            {
                count = count + this.clientList[i].PreAlarmCount;
            }
            this.FRCounters.PreAlarmCount = count;
        }

        private void eblc_AlarmFireEx(object sender, AlarmFireExEventArgs e)
        {
            this.FRPanel.UpdateAlarm( e );
            // Clear for memory saving
            e = null;
        }

        private void eblc_AlarmListChanged(object sender, AlarmListChangedEventArgs e)
        {
            if (e != null)
            {
                // The panel and then ExecFireAlarmListChangedEvent both read e.Alarms, and the
                // list is emptied only after both have run; reversing the order would hand them an
                // empty list.
                this.FRPanel.UpdateAlarm( e );

                this.ExecFireAlarmListChangedEvent(e);

                // Clear for memory saving
                e.Alarms.Clear();
                e.Alarms = null;
                e = null;
            }
        }

        private void eblc_ActiveInterlockingsChanged(object sender, ActiveInterlockingsChangedEventArgs e)
        {
            if (e != null)
            {
                // The panel must copy the interlockings it keeps, since the list is cleared and
                // detached right after this call.
                this.FRPanel.UpdateActiveInterlockings(e);
                e.ActiveInterlockings.Clear();
                // Clear for memory saving
                e.ActiveInterlockings = null;
                e = null;
            }
        }

        private void eblc_InterlockCountChanged(object sender, EventArgs e)
        {
            // Same whole-list sum, over InterLockingCount.
            long count = 0;
            for (int i = 0; i < this.clientList.Count; i++)
            {
                count = count + this.clientList[i].InterLockingCount;
            }
            this.FRCounters.InterlockingCount = count;
        }

        /// <summary>
        /// Retry connecting when connection is lost 
        /// </summary>
        private void RetryTimer_Tick(object sender, EventArgs e)
        {
            // Each client is handled on each tick. A stopped client (IsRunning false) is started
            // again. A running client re-broadcasts its current alarms, so a client restarted on
            // this tick sends its alarms from the next tick on.
            for (int i = 0; i < this.clientList.Count; i++)
            {
                if (!this.clientList[i].IsRunning)
                {
                    this.clientList[i].Start();
                }
                else
                {
                    EBLNetClient eblc = this.clientList[i];
                    this.ReSendFireAlarm(ref eblc);
                }
            }
        }

        /// <summary>
        /// if there is a firealarm, notify firealarm state to event handler
        /// </summary>
        /// <param name="eblc"></param>
        private void ReSendFireAlarm(ref EBLNetClient eblc)
        {
            // Nothing is raised when the client has no alarms, so hosts get these periodic
            // messages only while alarms are active.
            if (eblc == null) return;
            if ((eblc.Alarms != null) && (eblc.Alarms.Count > 0))
            {
                FireAlarmListEventArgs fire_alarm_list = new FireAlarmListEventArgs();
                fire_alarm_list.FAUnitID = eblc.UnitID;
                // Unlike the list-changed path, the address comes from the client's HostName, not
                // from event data.
                fire_alarm_list.IPA = eblc.HostName;
                fire_alarm_list.FireAlarmList = new List<FireAlarmListItem>();

                for (int idx = 0; idx < eblc.Alarms.Count; idx++)
                {
                    IAlarm alarm = eblc.Alarms[idx];
                    FireAlarmListItem fa_item = new FireAlarmListItem();
                    fa_item.UnitID = eblc.UnitID;
                    fa_item.Zone = alarm.Zone;
                    fa_item.Addr = alarm.Address;
                    fa_item.State = alarm.State.ToString();
                    fa_item.TimeStamp = alarm.TimeStamp;
                    // Every item is marked both added and updated, the same flags a Reset change
                    // produces, so the message reads as a full refresh.
                    fa_item.fAdded = true;
                    fa_item.fUpdated = true;
                    fire_alarm_list.FireAlarmList.Add(fa_item);
                }
                this.OnFireAlarmListChanged(fire_alarm_list);
            }
        }

        /// <summary>
        /// stop to monitor fire point
        /// </summary>
        public void Stop()
        {
            // Stop and Terminate have the same effect.
            this.Terminate();
        }

        public void Terminate()
        {
            // The timer is stopped first, so no later tick restarts a client that is being torn
            // down.
            if (this.RetryTimer != null)
            {
                this.RetryTimer.Stop();
                // Removing with a new delegate works because delegates compare equal by target and
                // method.
                this.RetryTimer.Tick -= new EventHandler(this.RetryTimer_Tick);
                this.RetryTimer = null;
            }
            this.ClearAllClient();
            this.ClearAllEvLog();
            // Clearing the flag lets Start run again.
            this._fStarted = false;
        }

        /// <summary>
        /// Stop and remove all threads, and all alarm Data will be clered
        /// </summary>
        private void ClearAllClient()
        {
            // Each client is terminated before its handlers are removed, and its rows are then
            // cleared from the panel by UnitID.
            foreach (EBLNetClient eblc in this.clientList)
            {
                if (eblc != null)
                {
                    eblc.Terminate();
                    eblc.onLogOutput -= new EventHandler(this.eblc_onLogOutput);
                    eblc.AlarmListChanged -= new EBLNetClient.AlarmListChangedEventHandler(this.eblc_AlarmListChanged);
                    eblc.AlarmCountChanged -= new EventHandler(this.eblc_AlarmCountChanged);
                    eblc.PreAlarmCountChanged -= new EventHandler(this.eblc_PreAlarmCountChanged);
                    eblc.FaultListChanged -= new EBLNetClient.FaultListChangedEventHandler(this.eblc_FaultListChanged);
                    eblc.FaultCountChanged -= new EventHandler(this.eblc_FaultCountChanged);
                    eblc.ActiveInterlockingsChanged -= new EBLNetClient.ActiveInterlockingsEventHandler(this.eblc_ActiveInterlockingsChanged);
                    eblc.InterlockCountChanged -= new EventHandler(this.eblc_InterlockCountChanged);
                    eblc.ConnectStateChanged -= new EBLNetClient.ConnectStateChangedEventHandler(this.eblc_ConnectStateChanged);
                    this.ClearTable(eblc.UnitID);
                }
            }
            // The counters are zeroed directly because the removed clients can no longer raise
            // count events.
            this.clientList.Clear();
            this.FRCounters.AlarmCount = 0;
            this.FRCounters.PreAlarmCount = 0;
            this.FRCounters.FaultCount = 0;
            this.FRCounters.InterlockingCount = 0;
        }

        private void ClearTable(int unitID)
        {
            this.FRPanel.ClearTable(unitID);
        }

        /// <summary>
        /// Clear all the record data of event log
        /// </summary>
        private void ClearAllEvLog()
        {
            // Clears the panel's event-log displays selected by these codes.
            this.FRPanel.ClearDisplay(5);
            this.FRPanel.ClearDisplay(6);
            this.FRPanel.ClearDisplay(7);
        }
        #endregion

        #region EventLog

        public void FinishLogQuery(int iLogKind)
        {
            // Log kind and XML text are passed through to the panel unparsed.
            this.FRPanel.FinishLogQuery(iLogKind);
        }

        public void UpdateLog(int iLogKind, int iCount, string strXML)
        {
            this.FRPanel.UpdateLog(iLogKind, iCount, strXML);
        }
        #endregion


        #region setEnable Download button
        public void SetGeneralDLBtnEnabled(bool bEnable)
        {
            this.FRPanel.SetGeneralDLBtnEnabled(bEnable);
        }

        public void SetGeneralDLCancelBtnEnabled(bool bEnable)
        {
            this.FRPanel.SetGeneralDLCancelBtnEnabled(bEnable);
        }

        public void SetFireDLBtnEnabled(bool bEnable)
        {
            this.FRPanel.SetFireDLBtnEnabled(bEnable);
        }

        public void SetFireDLCancelBtnEnabled(bool bEnable)
        {
            this.FRPanel.SetFireDLCancelBtnEnabled(bEnable);
        }

        public void SetBurnToCDEnabled(bool bEnable)
        {
            this.FRPanel.SetBurnToCDEnabled(bEnable);
        }
        #endregion

        #region HelpClick
        private void FRPanel_onHelpClick(object sender, RoutedEventArgs e)
        {
            // The panel's original sender is kept here, unlike the other relays, which substitute
            // this window.
            this.HelpClick(sender, e);
        }

        public event RoutedEventHandler onHelpClick;

        protected virtual void HelpClick(object sender, RoutedEventArgs e)
        {
            if (this.onHelpClick != null)
            {
                this.onHelpClick(sender, e);
            }
        }
        #endregion

        public void SetWidth(double width, bool vis)
        {
            this.FRPanel.SetWidth(width, vis);
        }

        public void SetHeight(double ht)
        {
            this.FRPanel.SetHeight(ht);
        }

        public void CloseSearchWindow()
        {
            this.FRPanel.CloseSearchWindow();
        }
    }

    /// <summary>
    /// One alarm in a FireAlarmListEventArgs snapshot; fAdded and fUpdated mark the entry that
    /// caused the notification, and both are true on a full refresh.
    /// </summary>
    public class FireAlarmListItem
    {
        public int UnitID { get; set; }
        public int Zone { get; set; }
        public int Addr { get; set; }
        public string State { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool fUpdated { get; set; }
        public bool fAdded { get; set; }
    }
    /// <summary>
    /// Snapshot of one unit's alarms: FAUnitID and IPA identify the unit, and FireAlarmList holds
    /// every current alarm, not only the changed one.
    /// </summary>
    public class FireAlarmListEventArgs : EventArgs
    {
        public int FAUnitID;
        public string IPA { get; set; }
        public List<FireAlarmListItem> FireAlarmList;
    }
}
