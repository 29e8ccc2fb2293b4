/*
 * The playback controller that the right-click menu opens at the cursor (action 32 of
 * View_MyPopupMenuEvent). Each button is a playback command: pressing it keeps the command's code
 * and raises playbackActionHandler, and the monitor sends the code to the controller as the
 * FunctionNo of a message of its own. Closing the window raises it with 99 (ACTION_CLOSED), after
 * which the monitor lets the menu open a new one.
 * The code does not show the commands' numbers: they are this project's own, numbers that no other
 * message uses (the buttons' Tag): 33 play, 34 pause, 35 stop, 37 fast forward, 39 rewind.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.monitor
{
    public partial class PlaybackController : Window
    {
        public const int ACTION_CLOSED = 99;

        private int actionType = -1;

        public event EventHandler playbackActionHandler;

        public PlaybackController()
        {
            InitializeComponent();
        }

        /// <summary>The code of the last command, or ACTION_CLOSED</summary>
        public int getActionType()
        {
            return actionType;
        }

        private void Action_Click(object sender, RoutedEventArgs e)
        {
            actionType = int.Parse((string)((Button)sender).Tag);
            raiseAction();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            actionType = ACTION_CLOSED;
            raiseAction();
        }

        private void raiseAction()
        {
            if (playbackActionHandler != null)
            {
                playbackActionHandler(this, EventArgs.Empty);
            }
        }
    }
}
