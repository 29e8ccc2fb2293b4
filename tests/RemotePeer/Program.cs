// Test helper: the peer process of the IPC tests, playing the other side of the monitor.
//   RemotePeer serve <portName>  serves a CommonRemote at ipc://<portName>/message1, prints "ready",
//                                then prints each message it receives until its input closes (20 s at most).
//   RemotePeer send <portName>   sends a division notice and a time request to ipc://<portName>/message1.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using CALRIVEX.Lib.RemoteTransObject;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args[0] == "serve")
        {
            ChannelServices.RegisterChannel(new IpcServerChannel(args[1]), false);
            CommonRemote remote = new CommonRemote();
            remote.SendReceiveMessage += e => Console.WriteLine("received " + e.FunctionNo + " " + e.MonitorWindowNumber + " " + e.IniFileDirPath);
            RemotingServices.Marshal(remote, "message1", typeof(CommonRemote));
            Console.WriteLine("ready");
            Thread input = new Thread(() => Console.In.ReadToEnd());
            input.IsBackground = true;
            input.Start();
            input.Join(20000);
            return 0;
        }
        ChannelServices.RegisterChannel(new IpcClientChannel(), false);
        CommonRemote monitor = (CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://" + args[1] + "/message1");
        EventObj division = new EventObj();
        division.FunctionNo = EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE;
        division.MonitorWindowNumber = 2;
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
        time.PlayTimeNotice.PlayDateTime = new DateTime(2020, 1, 2, 3, 4, 5);
        monitor.DataTrance(time);
        return 0;
    }
}
