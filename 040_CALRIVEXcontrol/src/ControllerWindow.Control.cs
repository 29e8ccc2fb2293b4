/*
 * The main window's joins to the system server (ClsControlServer over 020's SX850): the panels'
 * commands (camera, monitor and recorder selection, PTZ and lens, presets, camera menu, sequences,
 * alarm actions, monitor lock and displays, playback control) go to the server with the parameters
 * the panels' events carry; the server's alarms go to the map and the right panel (AlarmReceived),
 * its status to the information bar and the selections, its errors to the messages; those of the
 * logon, which the start makes before the window is joined, are taken over at the join. At the end
 * the operator logs off.
 */
using System;
using System.Linq;
using System.Windows;
using CALRIVEX.control.GUI.FRPanel;
using CALRIVEX.control.GUI.LPanel;
using CALRIVEX.control.GUI.MapCtrl;
using CALRIVEX.control.GUI.PBPanel;
using CALRIVEX.control.GUI.RPanel;
using CALRIVEX.control.GUI.Setup;
using CALRIVEX.Lib.Alarm;
using SX850Lib;

namespace CALRIVEX.control
{
    public partial class ControllerWindow
    {
        private ClsControlServer _control;

        public void JoinControlServer(ClsControlServer control)
        {
            _control = control;
            COSX850Disp3 sx = control.Server;
            const short NUMBER = ConstantManager.MoniSelectType.Number;

            // 003: the numbers entered, and Next/Prev
            InfoPanel.onMoniSelect += (s, mode, id) => sx.MonitorSelect(mode, id);
            InfoPanel.onCameraSelect += (s, mode, unit, cam) => sx.CameraSelect(mode, unit, cam);
            InfoPanel.onRecSelect += (s, mode, unit, dvr) => sx.DVRSelect(mode, unit, dvr);

            // 004: the trees and the simple operation window
            LeftPanel.onAreaSelect += (s, e) => sx.AreaSelect(short.Parse(((AreaItem)s).ID));
            LeftPanel.onMonitorSelect += (s, e) => sx.MonitorSelect(NUMBER, short.Parse(((MonitorItem)s).LogicalID));
            LeftPanel.onMonitorLock += (s, e) => sx.MonitorLock(true);
            LeftPanel.onMonitorRelease += (s, e) => sx.MonitorLock(false);
            LeftPanel.onSeparateChange += (s, e) =>
            {
                MonitorStyleWindow style = s as MonitorStyleWindow;
                if (style != null)
                    sx.MonitorMultiScreenSelect(style.MonitorNumber, style.MonitorStyle);
            };
            LeftPanel.onCameraSelect += (s, e) =>
            {
                CameraItem cam = (CameraItem)s;
                sx.CameraSelect(NUMBER, short.Parse(cam.UnitID), cam.CameraLID);
            };
            LeftPanel.onDVRMultiScreenSelect += (s, e) =>
            {
                RecorderItem rec = s as RecorderItem;
                if (rec != null)
                    sx.DVRSelect(NUMBER, rec.UnitID, rec.DvrID);
            };
            LeftPanel.onMonitorSelectFromSimpleOperationWindow += (s, id) => sx.MonitorSelect(NUMBER, (short)id);
            LeftPanel.onCameraSelectFromSimpleOperationWindow += (s, id) => sx.CameraSelect(NUMBER, 0, id);

            // 005: a camera or alarm icon of the map
            Map.MyCamIconClick += (s, e) =>
            {
                if (e.MyIconType == CameraIcon.STR_ICON_TYPE_CAM || e.MyIconType == CameraIcon.STR_ICON_TYPE_ALM)
                    sx.CameraSelect(NUMBER, Map.UnitID, e.MyIconID);
            };

            // 031: lens, pan and tilt, receiver, presets, menu, back focus, image
            CameraPanel.onCameraCtlElemEvent += (s, e) => sx.CameraControl(0, 0, 0, e.Focus, e.Zoom, e.iris);
            CameraPanel.onPositionEvent += (s, e) => sx.CameraControl(0, e.Tilt, e.Pan, ClsControlServer.LENS_NONE, ClsControlServer.LENS_NONE, ClsControlServer.LENS_NONE);
            CameraPanel.AuxButtonEvent += (s, e) => sx.CameraRcvrControl(e.ControlType, e.ControlCode);
            CameraPanel.onCamPresetEvent += (s, e) => sx.CameraPreset(e.PresetMode, e.PresetNumber, e.PositionSet);
            CameraPanel.onCameraMenuEvent += (s, e) => sx.CameraMenu(e.MenuCode);
            CameraPanel.BackFocusEvent += (s, e) => sx.CameraABF(e.ControlType, e.ControlCode);
            CameraPanel.CameraImageSetupEvent += (s, e) => sx.CameraImageSetup(e.ControlType, e.ControlCode);

            // 007: playback of the selected recorder or camera, or of the sync monitors
            PlaybackPanel.onPlayCtlElemEvent += (s, e) =>
            {
                if (e.SyncMode != 0)
                    sx.DVRPlaySyncControl(e.controlCode, string.Join(",", PlaybackPanel.getSelectedMonID(e.SyncMode)));
                else
                    sx.DVRPlayControl(e.controlCode, 0);
            };
            PlaybackPanel.onStepSetEvent += (s, e) => sx.DVRPlayControl(e.controlCode, e.Step);
            PlaybackPanel.onGoToDateClick += (s, e) => control.PlayTime(PlaybackPanel.getDateTime());
            PlaybackPanel.onManualRecStartClick += (s, e) => sx.DVRControl(e.controlCode, 0);
            PlaybackPanel.onManualRecStopClick += (s, e) => sx.DVRControl(e.controlCode, 0);
            PlaybackPanel.onDVRMenuElemEvent += (s, e) => sx.DVRSetupMenu(e.controlCode);
            PlaybackPanel.onDVRSearchElemEvent += (s, e) => sx.DVRSearchControl(e.controlCode);
            PlaybackPanel.onDVRMultiScreenElemEvent += (s, e) => sx.DVRMultiscreenSelect(NextOrPrev(e.controlCode), 0);
            PlaybackPanel.onDVRChannelElemEvent += (s, e) => sx.DVRChannelSelect(NextOrPrev(e.controlCode), 0);

            // 015 and 002: live or playback of a search result or a fire log's camera
            SearchPanel.onSelectedSearchResult += (s, e) =>
            {
                int number = int.Parse(e.cameraId);
                short unit = _info.isGlobal ? (short)0 : (short)(number / 100000);
                control.PlayRecording(unit, _info.isGlobal ? number : number % 100000, e.startDate);
            };
            FirePanel.VideoControl += (s, e) =>
            {
                if (e.control == eVideoControls.SelLive)
                    sx.CameraSelect(NUMBER, 0, int.Parse(e.cameraId));
                else
                    control.PlayRecording(0, int.Parse(e.cameraId), e.startDate);
            };

            // 027: the alarm list, the monitor controls and the sequences
            RightPanel.AlmBtnClick += (s, e) => control.AlarmAction(e.myAlmState, e.myEa.MINE != null ? e.myEa.MINE.AlarmID : RightPanel.selectedAlmID());
            RightPanel.AlmAckClick += (s, e) => control.ControlAlarm(RightPanel.selectedAlmID(), ClsAlarm.AlarmAckControl[int.Parse(e.MyMes)]);
            RightPanel.AlmLiveClick += (s, e) =>
            {
                AlarmListPanelItem item = (AlarmListPanelItem)s;
                if (item.SrcDevType == (int)AlarmSrcDevType.DVR)
                    sx.DVRSelect(NUMBER, 0, item.SrcLID);
                else
                    sx.CameraSelect(NUMBER, 0, item.SrcLID);
            };
            RightPanel.AlmPlayBtnClick += (s, e) =>
            {
                sx.AlarmSelect(ClsAlarm.ALARM_SELECT_MODE, ((AlarmListPanelItem)s).AlarmID);
                sx.DVRPlayControl(e.controlCode, 0);
            };
            RightPanel.onLockClick += (s, e) => sx.MonitorLock(true);
            RightPanel.onUnLockClick += (s, e) => sx.MonitorLock(false);
            RightPanel.onSubmitClick += (s, e) => sx.MonitorControl(e.CameraTitle, e.TextInfo, e.ScreenID, e.TimeDate);
            RightPanel.onSubmit2Click += (s, e) => sx.AVMDControl(e.BeforeDetermined, e.Intruder, e.IntruderTrack, e.ObjectAbandonment, e.FaceDetect);
            RightPanel.onAudioBtnClick += (s, e) => sx.NWCameraAudio(e.code);
            RightPanel.onMultiScreenClick += (s, e) =>
            {
                MonitorStyleWindow style = new MonitorStyleWindow { Owner = this };
                style.onMonitoDivided += (s2, e2) => sx.MonitorMultiScreenSelect(style.MonitorNumber, style.MonitorStyle);
                style.Show();
            };
            RightPanel.onTourSeqCtlClick += (s, e) => sx.SequenceControl(ClsControlServer.SEQ_TOUR, e.code);
            RightPanel.onGroupSeqCtlClick += (s, e) => sx.SequenceControl(ClsControlServer.SEQ_GROUP, e.code);
            RightPanel.onSequenceBtnClick += (s, e) =>
            {
                CommonListButton seq = (CommonListButton)s;
                control.SelectSequence(seq.SeqType, seq.AreaID, seq.UnitID, seq.SeqID);
            };

            // the server's alarms, status and errors; the alarm list is read on the UI thread before
            // the server's thread may set it again
            control.AlarmReceived += (request, alarm) => Dispatcher.Invoke((Action)(() => AlarmReceived(request)));
            control.StatusReceived += status => Dispatcher.BeginInvoke((Action)(() => StatusReceived(status)));
            control.onNotifyLogMessage += (s, e) => Dispatcher.BeginInvoke((Action)(() => Log(e.MyMes)));
            sx.ErrorState += (code, description, request, type, name) => Dispatcher.BeginInvoke((Action)(() => InfoPanel.ServerStatus = ConstantManager.StatusMonitor.Invalid));
            Closed += (s, e) =>
            {
                sx.LogOff();
                control.Dispose();
            };
            // the status and the alarms that the logon brought before the window was joined
            if (control.Status != null)
                StatusReceived(control.Status);
            AlarmReceived(0);
        }

        /// <summary>007's NEXT/PREV codes as the server's selection modes</summary>
        private static short NextOrPrev(short code)
        {
            return code == (short)DVRMultiScreenCode.NEXT ? ConstantManager.MoniSelectType.Next : ConstantManager.MoniSelectType.Prev;
        }

        /// <summary>016's suspension screen: the alarms it arms or disarms, or all of them</summary>
        private void JoinSuspend(UsrSuspendCtrl suspend)
        {
            suspend.MySubmitClick += (s, e) =>
            {
                foreach (AlarmData alarm in e.MyAlarmDataList)
                    _control.ControlAlarm(alarm.nAlarmID, alarm.nAlarmState);
            };
            suspend.MyClick += (s, e) =>
            {
                if (e.MyMes == UsrSuspendCtrl.STR_SUSPNED_ALL_SELECT)
                    _control.Server.SystemRequest((short)SystemRequestType.AlarmArm);
                else if (e.MyMes == UsrSuspendCtrl.STR_SUSPNED_ALL_DISALARM)
                    _control.Server.SystemRequest((short)SystemRequestType.AlarmDisarm);
                else if (e.MyMes == UsrSuspendCtrl.STR_SUPEND_RESET)
                    suspend.AddAlarmList(_alarm);
            };
        }

        /// <summary>the server's status on the information bar and in the selections, where it changed</summary>
        private COSYS_STATUS3 _status;

        private void StatusReceived(COSYS_STATUS3 status)
        {
            COSYS_STATUS3 last = _status;
            _status = status;
            InfoPanel.DVRConnectState(status.DVRConnectState);
            // Busy where the selected camera's CameraConnectState, Monitoring where the selected
            // monitor's MonitorState is not ready (1, as for the recorder), as 022's display marks them
            const short READY = ConstantManager.SysStateDVRCon.Ready;
            bool cameraBusy = status.CameraID > 0 && status.CameraConnectState != READY;
            InfoPanel.ServerStatus = cameraBusy ? ConstantManager.StatusMonitor.Busy
                : status.MonitorID > 0 && status.MonitorState != READY ? ConstantManager.StatusMonitor.Monitoring : ConstantManager.StatusMonitor.Ready;
            InfoPanel.CameraBusy = cameraBusy;
            if (status.AreaNumber > 0 && (last == null || last.AreaNumber != status.AreaNumber))
                InfoPanel.AreaNumber = status.AreaNumber;
            if (status.MonitorID > 0 && (last == null || last.MonitorID != status.MonitorID))
                SelectMonitor(status.MonitorID.ToString());
            if (status.CameraID > 0 && (last == null || last.CameraID != status.CameraID || last.CameraUnitID != status.CameraUnitID))
                SelectCamera(status.CameraUnitID, status.CameraID);
            if (status.DVRID > 0 && (last == null || last.DVRID != status.DVRID || last.DVRUnitID != status.DVRUnitID))
                InfoPanel.setRecNumber(status.DVRUnitID, status.DVRID);
        }
    }
}
