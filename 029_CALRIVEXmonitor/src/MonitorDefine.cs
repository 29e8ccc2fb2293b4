/*
 * The constants and enums the monitor's window names. Their values are the ones the monitor's own
 * literals, comments and neighbours show:
 *  - the play states are 001's InformationBar.PlayState (Live 0, Play 1, Reverse 2, Pause 3, FF 4,
 *    Rew 5), the order of ClsCGIDecode.CGIPLAYStatus, whose index 6 is "STOP";
 *  - the player commands are the PlayControl literals (0 stop playback, 1 stop live, 3 pause,
 *    4 play forward at a speed, 5 reverse at a speed, as 021's UserVIAPI.PlayControl takes them);
 *  - the function numbers are those sent by literal with the same payload (3 state notice, 7 select,
 *    "FuncNo.9" position, "protocol 10" display, 18 state cancel, 22 end notice).
 * Where nothing shows a value it is numbered in declared order, after the values that are shown,
 * and said so on the member.
 */
using System.Windows;

namespace CALRIVEX.monitor
{
    /// <summary>Screen division; the value is the number of panes</summary>
    public enum DIV
    {
        None = 0,
        DIV_1 = 1,
        DIV_2 = 2,
        DIV_3 = 3,
        DIV_4 = 4,
        DIV_5 = 5,
        DIV_6 = 6,
        DIV_7 = 7,
        DIV_9 = 9,
        DIV_10 = 10,
        DIV_13 = 13,
        DIV_16 = 16,
    }

    /// <summary>Lays the panes out on the UI thread</summary>
    public delegate void Eql_Div_Show_Delegate(DIV id);
    /// <summary>Lays the panes of an unequal division out on the UI thread</summary>
    public delegate void NEql_Div_Show_Delegate(DIV id);
    /// <summary>Hands the CGI's tile settings to the UI thread</summary>
    public delegate void PSAPISet_Delegate(System.Collections.Generic.Dictionary<int, ImageWindow.ClsPSAPISetting> PSAPISettingList);

    public static class CommonDefine
    {
        public const int RETURN_SUCCESS = 0;
        public const int RETURN_FAILURE = -1;

        /// <summary>Registry "Day Format" (0-4), in the order UserView formats the date</summary>
        public enum DateDisplay
        {
            DD_MM_YYYY = 0,
            DD_MMM_YYYY = 1,
            MM_DD_YYYY = 2,
            MMM_DD_YYYY = 3,
            YYYY_MM_DD = 4,
        }

        /// <summary>Registry "Time Format" (0-1), in the order UserView formats the time</summary>
        public enum TimeDisplay
        {
            HMS24 = 0,
            HMS12 = 1,
        }

        /// <summary>clsTimeNotification.SyncMode: 1 asks for the synchronous play time</summary>
        public static class PlaySyncMode
        {
            public const int SEPARATE = 0;
            public const int SYCNED = 1;
        }
    }

    /// <summary>Function numbers of the messages to the controller</summary>
    public enum FuncType
    {
        MonitorStateNotice = 3,
        CancelStateNotification = 18,
    }

    public static class CLASS_TRANSACTION_FUNCTION
    {
        public const int CALL_MONITOR_STATE_NOTIFICATION = (int)FuncType.MonitorStateNotice;
    }

    public static class ClsRemoteNotification
    {
        /// <summary>Function numbers of the monitor's notices to the controller</summary>
        public enum NotificationType
        {
            T_C_MonitorSelect = 7,
            /// <summary>wheel zoom (not shown: next in declared order)</summary>
            T_C_Zoom_Select,
            T_C_Selected_pos = 9,
            T_C_Disp_Set = 10,
            /// <summary>drag zoom (not shown: 20, the first number after 19 that no message uses)</summary>
            T_C_Zoom_RectSelect = 20,
            T_C_EndNotice = 22,
        }
    }

    /// <summary>Function numbers of the monitor's notices about the display</summary>
    public enum fncFromServer
    {
        /// <summary>the image size of the display changed (not shown: 21, next free after T_C_Zoom_RectSelect)</summary>
        fncDispChange = 21,
    }

    public static class PlayState
    {
        public const int LIVE_S = (int)InformationBar.PlayState.Live;
    }

    /// <summary>Play icon states set after a CGI play command</summary>
    public static class DEFINE
    {
        public const int SPEED_EXCLUDE_SPECIAL = (int)InformationBar.PlayState.Live;
        public const int SPEED_NORMAL = (int)InformationBar.PlayState.Play;
        public const int SPEED_REV = (int)InformationBar.PlayState.Reverse;
        public const int SPEED_PAUSE = (int)InformationBar.PlayState.Pause;
        public const int SPEED_FF = (int)InformationBar.PlayState.FF;
        public const int SPEED_REV_FF = (int)InformationBar.PlayState.Rew;
    }

    public static class PlayIconState
    {
        public const int PLAY_NONE = (int)InformationBar.PlayState.Live;
    }

    public static class Const
    {
        public enum ICON_MODE
        {
            STATE_DEF = InformationBar.PlayState.Live,
        }
    }

    public enum ST
    {
        UsrViewState = InformationBar.PlayState.Live,
    }

    /// <summary>Index of ClsCGIDecode.CGIPLAYStatus</summary>
    public enum CgiCtrl
    {
        Stop = 6,
    }

    /// <summary>Icon states that no part here sets (numbered on after CgiCtrl.Stop)</summary>
    public enum PlayIcons
    {
        FREEZE = 7,
        CONNECT,
        CONTROL,
        UNSUPPORT_RESOLUTION,
    }

    /// <summary>PlayControl commands</summary>
    public static class LIBMULTIPLAY
    {
        public const int STOP = 0;
        public const int STEP = 3;
        public const int STEPRESTART = 4;
        public const int FF = 4;
        public const int REV = 5;
        /// <summary>frame steps (not shown: next in declared order)</summary>
        public const int NEXTFRAME = 6;
        public const int PREVFRAME = 7;
    }

    /// <summary>PlayControl commands of fast play on a recorder of type 0 (not shown: numbered on after LIBMULTIPLAY)</summary>
    public enum PLAYMODE
    {
        PLAYMODE_FRDK = 8,
        PLAYMODE_REVDK,
    }

    /// <summary>PlayControl commands of the live and the playback stream</summary>
    public enum APICtrl
    {
        Stop = 0,
        Play = 1,
    }

    /// <summary>PlayControl speed</summary>
    public enum BTN
    {
        Init = 1,
    }

    public static class GENERAL
    {
        public const int RET_OK = 0;
    }

    /// <summary>Registry "ImageSize", as the setup screen (016) stores it</summary>
    public enum ImageSizeDefine
    {
        ImageSize_Recommended = 0,
        ImageSize_UserSetting = 1,
        ImageSize_16_9 = 2,
    }

    /// <summary>
    /// Bounds of the registry "BorderColor" that the setup screen (016) stores as 0 gray, 1 black,
    /// 2 white and UserView.BorderColorChange draws: the monitor reads it between these two.
    /// </summary>
    public enum BorderColorDefine
    {
        BORDER_BLACK = 0,
        BORDER_GRAY = 2,
    }

    /// <summary>Play mode of UserView.Play</summary>
    public enum INTELLIGENT_PLAYMODE
    {
        NORMAL = 0,
    }

    /// <summary>Intelligent view type (not shown: numbered in declared order)</summary>
    public enum INTELLIGENT_TYPE
    {
        TYPE_FACE = 0,
    }

    /// <summary>The PS-API recorders that take a user ID (Open/Connect): the device types 0, 1, 4 and 6 that DisConnectHDR lists</summary>
    public enum DeviceType : ushort
    {
        SA = 0,
        SR = 1,
        VB = 4,
        VR = 6,
    }

    public enum DeviceTypeFlag
    {
        INIT = -1,
    }

    /// <summary>ScreenPosition of function 41; 0 is hidden, the rest in declared order</summary>
    public enum FisheyexScreenPosition : short
    {
        NONE = 0,
        ImagePTZ,
        LayoutPTZ,
        LayoutL,
        LayoutR,
    }

    /// <summary>FisheyeModeCheck: 1 is the cropped image</summary>
    public enum FISHEYE_FUNC
    {
        FCROP = 1,
    }

    /// <summary>CheckOSVersion: below 1 the OS is older than asked</summary>
    public enum OSVersionStatus
    {
        PARAMETER_ERROR = -1,
        NG = 0,
        OK = 1,
        NEXT = 2,
    }

    public enum TourStatus
    {
        TOUR_ON = 1,
    }

    public enum NSTime
    {
        ON = 1,
    }

    public enum NSAudio
    {
        MUTE_ON = 1,
    }

    public enum HttpTimeoutSec
    {
        Default = 5,
    }

    /// <summary>UserView.GetPlayStatus: 0 stop, 1 play, 2 pause</summary>
    public enum NO3Play
    {
        Stop = 0,
    }

    /// <summary>PlayLive's stream</summary>
    public enum NO3Stream
    {
        Video = 1,
    }

    public static class ErrorMarkDisp
    {
        /// <summary>the tile shows its error mark: its camera is not on screen</summary>
        public const Visibility ERROR_HIDE = Visibility.Visible;
    }

    public static class ClsKumiawaseHandlerData
    {
        /// <summary>Panes of a division</summary>
        public enum DispNum : short
        {
            DispNum_1 = 1,
            DispNum_2 = 2,
            DispNum_3 = 3,
            DispNum_4 = 4,
            DispNum_5 = 5,
            DispNum_6 = 6,
            DispNum_7 = 7,
            DispNum_9 = 9,
            DispNum_10 = 10,
            DispNum_13 = 13,
            DispNum_16 = 16,
        }

        /// <summary>MonitorDivID of a division notice</summary>
        public enum DivID : short
        {
            DivID_1 = 1,
        }
    }
}
