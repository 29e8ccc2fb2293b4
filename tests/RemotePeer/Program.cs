// Test helper: the peer process of the IPC tests, playing the other side of the monitor.
//   RemotePeer serve <portName>  serves a CommonRemote at ipc://<portName>/message1, prints "ready",
//                                then prints each message it receives until its input closes (20 s at most).
//   RemotePeer send <portName>   sends a division notice and a time request to ipc://<portName>/message1.
//   RemotePeer <suffix> <index>  plays the monitor of window index + 1 as the controller starts it: serves
//                                ipc://monitor_channel<suffix>/message1, sends the start message 0 to the
//                                controller, answers the start-up notice with 47 and a health request (23),
//                                the division (17) and time (15) requests as the monitor does, writes a line
//                                for each message to the file REMOTEPEER_LOG names and ends on finish (1).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using CALRIVEX.Lib.RemoteTransObject;

internal static class Program
{
    /// <summary>
    /// The arguments decide the role. Exactly two arguments whose first is neither serve nor send
    /// make this process a monitor; otherwise the first argument picks serve or send and the second
    /// gives the port name.
    /// </summary>
    private static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] != "serve" && args[0] != "send")
        {
            // The index on the command line counts from zero, so index 0 plays window 1.
            return Monitor(args[0], int.Parse(args[1]) + 1);
        }
        if (args[0] == "serve")
        {
            // The server channel registers under the given port name, and marshalling under
            // message1 makes the object reachable there.
            ChannelServices.RegisterChannel(new IpcServerChannel(args[1]), false);
            CommonRemote remote = new CommonRemote();
            // Prints the function number, window number and ini path separated by spaces; this is
            // the line the client fact compares.
            remote.SendReceiveMessage += e => Console.WriteLine("received " + e.FunctionNo + " " + e.MonitorWindowNumber + " " + e.IniFileDirPath);
            RemotingServices.Marshal(remote, "message1", typeof(CommonRemote));
            // ready is printed only after Marshal, so whoever reads this first line knows the
            // object can already be called.
            Console.WriteLine("ready");
            // Reading input on a background thread lets the process end after 20 s even if its
            // input never closes. Closing the input ends ReadToEnd and releases the Join early.
            Thread input = new Thread(() => Console.In.ReadToEnd());
            input.IsBackground = true;
            input.Start();
            input.Join(20000);
            return 0;
        }
        // The send role only needs a client channel; it calls DataTrance twice in order, first the
        // division notice and then the time request.
        ChannelServices.RegisterChannel(new IpcClientChannel(), false);
        CommonRemote monitor = (CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://" + args[1] + "/message1");
        EventObj division = new EventObj();
        division.FunctionNo = EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE;
        division.MonitorWindowNumber = 2;
        // Window 2, division ID 9 and pattern 3 are the values the receiving fact asserts.
        division.MonDivNotice = new clsMonitorDivNotification();
        division.MonDivNotice.MonitorDivID = 9;
        division.MonDivNotice.MonitorDispPattern = 3;
        monitor.DataTrance(division);
        EventObj time = new EventObj();
        time.FunctionNo = EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION;
        time.MonitorWindowNumber = 2;
        time.PlayTimeNotice = new clsTimeNotification();
        time.PlayTimeNotice.SyncMode = 1;
        time.PlayTimeNotice.chNo = 5;
        // Sync mode 1, channel 5 and this play time are checked field by field on the receiving
        // side.
        time.PlayTimeNotice.PlayDateTime = new DateTime(2020, 1, 2, 3, 4, 5);
        monitor.DataTrance(time);
        return 0;
    }

    private static int Monitor(string suffix, int window)
    {
        // The channel is built from a property table so that its port name carries the suffix. One
        // IpcChannel both serves this process's object and calls the controller.
        IDictionary props = new Hashtable();
        props["portName"] = "monitor_channel" + suffix;
        ChannelServices.RegisterChannel(new IpcChannel(props, null, null), false);
        // Only a proxy is created here; the first real call to the controller is the start message
        // sent after Marshal.
        CommonRemote controller = (CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://controller_channel/message1");
        // Names the file that gets one appended line for each handled message.
        string log = Environment.GetEnvironmentVariable("REMOTEPEER_LOG");
        ManualResetEvent finished = new ManualResetEvent(false);
        CommonRemote me = new CommonRemote();
        // Each message is handled on the thread pool, so the incoming remoting call returns
        // without waiting for the answers this handler sends back to the controller.
        me.SendReceiveMessage += e => ThreadPool.QueueUserWorkItem(_ =>
        {
            string line = e.FunctionNo.ToString();
            EventObj[] answers = new EventObj[0];
            switch (e.FunctionNo)
            {
                case EventObj.FNC_STARTUP_RESPONSE:
                    clsStartNotification s = e.StartNotice;
                    // The start-up line lists the start notice fields and the other settings
                    // received, in a fixed order, so a reader of the log can compare them field by
                    // field.
                    line = string.Join(" ", "start", s.PortNo, s.LocalIPAddress, s.ASC970ServerIPAddress, s.UserID, e.OperationLogParam, e.OpeLogFolderPath,
                        e.PrivacyMask.Count, e.MonDivNotice.MonitorDivID + "/" + e.MonDivNotice.MonitorDispPattern, e.IsFace, e.IsFisheyeCamera, e.IsVisibilityEnhancementLicense);
                    // The start-up notice is answered with a monitor-number notice and then with
                    // function 23, which carries three address:port entries to check.
                    answers = new[] { new EventObj { FunctionNo = EventObj.FNC_MONITOR_NO_INFORMATION },
                        new EventObj { FunctionNo = 23, GetHealthStatusReq = new ClsGetHealthStatus { IPAPortList = new[] { "127.0.0.1:80", "127.0.0.1:8080", "127.0.0.1:1" }.ToList() } } };
                    break;
                case EventObj.FNC_HEALTH_CHECK_COMP_RESPONSE:
                    // Each health entry becomes address=state, and all entries go on one line
                    // after the word health.
                    line = "health " + string.Join(" ", e.HealthStatusNoticeList.Select(h => h.IPAPort + "=" + h.HlsState));
                    break;
                case EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE:
                    // Division requests are answered under the same function number with ID 9 and
                    // pattern 3.
                    answers = new[] { new EventObj { FunctionNo = e.FunctionNo, MonDivNotice = new clsMonitorDivNotification { MonitorDivID = 9, MonitorDispPattern = 3 } } };
                    break;
                case EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION:
                    // The time answer echoes the requested sync mode and channel, and adds
                    // playback mode and a fixed play time.
                    answers = new[] { new EventObj { FunctionNo = e.FunctionNo, PlayTimeNotice = new clsTimeNotification {
                        PlayMode = clsTimeNotification.PLAY_PLAYBACK, SyncMode = e.PlayTimeNotice.SyncMode, chNo = e.PlayTimeNotice.chNo, PlayDateTime = new DateTime(2020, 1, 2, 3, 4, 5) } } };
                    break;
                case EventObj.FNC_FINISH_NOTIFICATION:
                    line = "finish";
                    break;
            }
            // Several workers can run at once, so locking on the event object serialises the
            // appends and keeps log lines from interleaving.
            lock (finished)
            {
                File.AppendAllText(log, window + " " + line + "\n");
            }
            foreach (EventObj answer in answers)
            {
                // Every answer carries this monitor's window number, so the controller can tell
                // which monitor replied.
                answer.MonitorWindowNumber = window;
                controller.DataTrance(answer);
            }
            // The finish line is written before the wait is released, so the log is complete when
            // the process exits.
            if (e.FunctionNo == EventObj.FNC_FINISH_NOTIFICATION)
            {
                finished.Set();
            }
        });
        // The object is published before the start message goes out, so the controller can answer
        // it at once.
        RemotingServices.Marshal(me, "message1", typeof(CommonRemote));
        controller.DataTrance(new EventObj { FunctionNo = EventObj.FNC_STARTUP_RESPONSE, MonitorWindowNumber = window, IniFileDirPath = "ini" + window });
        // Waits at most 30 s for finish, then exits with 0 either way.
        finished.WaitOne(30000);
        return 0;
    }
}
