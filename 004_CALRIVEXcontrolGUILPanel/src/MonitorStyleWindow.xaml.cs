/*
 * The split chooser of a monitor: one choice per split that MonitorControlLayout.DivisionUpdate
 * draws (1, 2, 3, 4A-4D, 5, 6, 7, 9, 10, 13, 16). A GXD monitor offers the splits that DivisionUpdate
 * draws for GXD models (1, 3, 4A-4D, 6, 9, 16); an ASM970 monitor and the monitor program (OTHER)
 * offer all. OK keeps the choice in MonitorNumber (the split) and MonitorStyle (0-3 = 4A-4D, else 0),
 * raises onMonitoDivided with this window as sender and closes; closing in any way raises
 * onCloseWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.LPanel
{
    public partial class MonitorStyleWindow : Window
    {
        private static readonly int[] GXDSplits = { 1, 3, 4, 6, 9, 16 };
        private MonDevice _Device = MonDevice.OTHER;

        public event RoutedEventHandler onMonitoDivided;
        public event EventHandler onCloseWindow;

        public MonitorStyleWindow()
        {
            InitializeComponent();
        }

        public short MonitorNumber { get; private set; }
        public short MonitorStyle { get; private set; }

        public void SelectMonitorID(MonDevice device)
        {
            _Device = device;
            foreach (RadioButton choice in wrp_Styles.Children)
            {
                bool offered = device != MonDevice.GXD || GXDSplits.Contains(Split(choice)[0]);
                choice.Visibility = offered ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public MonDevice GetDeviceType()
        {
            return _Device;
        }

        private static short[] Split(RadioButton choice)
        {
            return ((string)choice.Tag).Split(',').Select(short.Parse).ToArray();
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            RadioButton chosen = wrp_Styles.Children.OfType<RadioButton>().FirstOrDefault(r => r.IsChecked == true);
            if (chosen != null)
            {
                short[] split = Split(chosen);
                MonitorNumber = split[0];
                MonitorStyle = split[1];
                if (onMonitoDivided != null)
                {
                    onMonitoDivided(this, e);
                }
            }
            Close();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (onCloseWindow != null)
            {
                onCloseWindow(this, e);
            }
        }
    }
}
