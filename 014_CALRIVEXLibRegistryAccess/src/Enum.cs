/*
 * Defines named integer values for setting choices, mostly ON/OFF switches plus format, rate,
 * style and mode options. Members with explicit numbers keep them however the list is reordered,
 * and separate enums reuse numbers, such as OFF = 0 in each switch. Members without numbers count
 * up from 0 in declaration order, so inserting one in the middle shifts every later value.
 */
namespace CALRIVEX.Lib.RegistryAccess
{
    #region ClsRegAccess.cs


    public enum AutoDisp
    {
        OFF = 0,        // OFF
        ON = 1,         // ON
    }

    public enum AutoLogon
    {
        OFF = 0,       // OFF
        ON = 1,        // ON
    }

    /// <summary>
    /// Numbered by position as Gray = 0, Black = 1, White = 2 and Off = 3, so Off here is the last
    /// value and not 0 as in the switch enums.
    /// </summary>
    public enum BorderColor
    {
        Gray,
        Black,
        White,
        Off
    }

    public enum BuzzerMode
    {
        OFF = 0,        // OFF
        Time = 1,       // 指定時間
        all_eternity = 2,       // All eternity(アラーム検出終了まで)
    }

    public enum CameraTreeType
    {
        GROUPE_SORT, ID_SORT, TITLE_SORT
    }

    public enum ConfirmAlmDel
    {
        OFF = 0,        // OFF
        ON = 1,         // ON
    }

    public enum DAYFORMAT
    {
        DDMMYYYY  = 0,      //      ＤＤ/ＭＭ/ＹＹＹＹ
        DDMmmYYYY = 1, //DD/MMM/YYYY
        MMDDYYYY  = 2,      //      MM/DD/YYYY
        MmmDDYYYY = 3, //MMM/DD/YYYY
        YYYYMMDD  = 4       //      ＹＹＹＹ/ＭＭ/ＤＤ
    }

    /// <summary>
    /// Each member's number equals the digits in its name, covering 0 to 20 inclusive in 21
    /// members.
    /// </summary>
    public enum DecBufferNum
    {
        num0  = 0,
        num1  = 1,
        num2  = 2,
        num3  = 3,
        num4  = 4,
        num5  = 5,
        num6  = 6,
        num7  = 7,
        num8  = 8,
        num9  = 9,
        num10 = 10,
        num11 = 11,
        num12 = 12,
        num13 = 13,
        num14 = 14,
        num15 = 15,
        num16 = 16,
        num17 = 17,
        num18 = 18,
        num19 = 19,
        num20 = 20,
    }

    /// <summary>
    /// None = 0 comes first and the rest are declared from 300 down to 5, so declaration order and
    /// numeric order differ: Enum.GetValues returns them sorted by number as 0, 5, 10 … 300.
    /// </summary>
    public enum DeliveryRate
    {
        None = 0,   // 規制無し
        is300 = 300,       // 300当たり
        is240 = 240,       // 240当たり
        is180 = 180,       // 180当たり
        is120 = 120,       // 120当たり
        is90  = 90,    // 90当たり
        is60  = 60,    // 60当たり
        is30  = 30,    // 30当たり
        is20  = 20,    // 20当たり
        is15  = 15,    // 15当たり
        is10  = 10,    // 10当たり
        is5   = 5,    // 5当たり
    }

    public enum DispModeSetting
    {
        GDI = 0,
        Direct2D = 1,
    }

    public enum Download
    {
        None = 0,   // 規制無し
        min30 = 30,       // 30当たり
        min25 = 25,       // 25当たり
        min20 = 20,    // 20当たり
        min15 = 15,    // 15当たり
        min10 = 10,    // 10当たり
        min5  = 5,    // 5当たり
    }

    public enum DownloadFormat
    {
        NORLALIO,
        MP4
    }

    public enum FisheyeDisplay
    {
        FISHEYE,    // 魚眼
        SINGLEPTZ,  // 1画面(パン・チルト)
        QUADPTZ     // 4画面(パン・チルト)
    }

    /// <summary>
    /// Values count minutes: hour1 = 60, hour3 = 180 and hour12 = 720 (12 × 60), with None = 0.
    /// </summary>
    public enum FtpInterval
    {
        None   = 0,
        min10  = 10,
        min30  = 30,
        hour1  = 60,
        hour3  = 180,
        hour6  = 360,
        hour12 = 720,
    }

    public enum GetLatestAlarm
    {
        OFF = 0,        // OFF
        ON = 1,         // ON
    }

    public enum H264ColorRangeModeSetting
    {
        Standard = 0,
        YC = 1,
    }

    public enum H264DecodeTypeSetting
    {
        software = 0,
        hardware = 1,
    }

    public enum HalftoneSetting
    {
        Off = 0,       // Off(従来どおり)
        On = 1,        // On
    }

    public enum ImageSize
    {
        fixedSize = 0,          // 固定
        monitorSizeDepend = 1,  // モニター収める
        fixedSize16_9 = 2,      // 固定(16:9)
    }

    public enum LANGUAGE
    {
        Englich = 0,     // 英語
        Chinese = 1,     // 中国語
        Japanese = 2,     // 日本語
        Custom = 3,     // カスタムファイル
    }

    public enum MapRelation
    {
        OFF,
        auto,
    }

    public enum MonitorFitMode
    {
        OFF,
        ON
    }

    /// <summary>
    /// Numbered by position, so OFF = 0 and each ON_n equals its digit, 1 to 4.
    /// </summary>
    public enum MonitorRelation
    {
        OFF,
        ON_1,
        ON_2,
        ON_3,
        ON_4
    }

    /// <summary>
    /// DEVICE_SORT = 0 and ID_SORT = 1 by position, the same number ID_SORT has in CameraTreeType.
    /// </summary>
    public enum MonitorTreeType
    {
        DEVICE_SORT, ID_SORT
    }

    public enum PopupSetting
    {
        OFF = 0,       // OFF
        ON = 1,        // ON
    }

    public enum PrivacyMask
    {
        OFF = 0,
        ON = 1,
    }


    #endregion ClsRegAccess.cs

}
