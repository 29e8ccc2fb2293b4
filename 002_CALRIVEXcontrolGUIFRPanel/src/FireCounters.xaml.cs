/*
 * Shows four running counts (fire alarms, pre-alarms, faults and interlocking events), each in its
 * own label. Setting a count property stores the value and refreshes its label. The label write
 * happens directly on the UI thread, or is sent there with a synchronous Dispatcher.Invoke when
 * the property is set from another thread. The constructor only zeroes the fields, so each label
 * shows its XAML content until its property is first set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// FireCounters.xaml の相互作用ロジック
    /// </summary>
    public partial class FireCounters : UserControl
    {
        // 過去火災回数
        private long _AlarmCount;
        // 過去予報回数
        private long _PreAlarmCount;
        // 過去故障回数
        private long _FaultCount;
        // 過去防災回数
        private long _InterlockingCount;

        // 通報回数
        public long AlarmCount
        {
            get
            {
                return _AlarmCount;
            }
            set
            {
                // The field is written before the refresh, so the label update reads the new
                // value; the other three setters follow the same order.
                _AlarmCount = value;
                UpdateAlarmCount();
            }
        }
        // 予報回数
        public long PreAlarmCount
        {
            get
            {
                return _PreAlarmCount;
            }
            set
            {
                _PreAlarmCount = value;
                UpdatePreAlarmCount();
            }
        }
        // 防災回数
        public long InterlockingCount
        {
            get
            {
                return _InterlockingCount;
            }
            set
            {
                _InterlockingCount = value;
                UpdateInterlockingCount();
            }
        }
        // 故障回数
        public long FaultCount
        {
            get
            {
                return _FaultCount;
            }
            set
            {
                _FaultCount = value;
                UpdateFaultCount();
            }
        }

        public FireCounters()
        {
            InitializeComponent();
            // The fields are assigned directly, bypassing the setters, so no label is touched
            // here.
            _AlarmCount = 0;
            _PreAlarmCount = 0;
            _FaultCount = 0;
            _InterlockingCount = 0;
        }

        /// <summary>
        /// 火災回数の表示を更新する
        /// </summary>
        private void UpdateAlarmCount()
        {
            // Same pattern as the other three update methods: a direct write on the UI thread,
            // otherwise a blocking Invoke at Render priority.
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLabelContent(lblFireAlarmCount, _AlarmCount);
            }
            else
            {
                // The lambda reads _AlarmCount when it runs, not when it is queued; because Invoke
                // blocks the caller, this is normally the value just set.
                Action action = () => UpdateLabelContent(lblFireAlarmCount, _AlarmCount);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }
        }
        /// <summary>
        /// ラベルを更新する
        /// </summary>
        /// <param name="lbl"></param>
        /// <param name="value"></param>
        private void UpdateLabelContent(Label lbl, long value)
        {
            // Plain ToString with no digit grouping, so 12345 shows as "12345".
            lbl.Content = value.ToString();
        }

        /// <summary>
        /// 予報回数の表示を更新する
        /// </summary>
        private void UpdatePreAlarmCount()
        {
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLabelContent(lblPreAlarmCount, _PreAlarmCount);
            }
            else
            {
                Action action = () => UpdateLabelContent(lblPreAlarmCount, _PreAlarmCount);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }
        }
        /// <summary>
        /// 防災回数の表示を更新する
        /// </summary>
        private void UpdateInterlockingCount()
        {
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLabelContent(lblInterlockingCount, _InterlockingCount);
            }
            else
            {
                Action action = () => UpdateLabelContent(lblInterlockingCount, _InterlockingCount);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }
        }
        /// <summary>
        /// 故障回数の表示を更新する
        /// </summary>
        private void UpdateFaultCount()
        {
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLabelContent(lblFaultCount, _FaultCount);
            }
            else
            {
                Action action = () => UpdateLabelContent(lblFaultCount, _FaultCount);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }
        }

    }
}
