/*
 * Gives the numeric alarm type codes, grouped in ranges by source: camera, IO port, serial and
 * video loss codes below 10, video analytics codes, face match codes, recorder and connection
 * codes from 100, and fire alarm codes from 200.
 */
namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// .st_AlarmLog12_PACKにExciteWin/EasyDecoderから要求されている
    /// </summary>
    public enum almType
    {
        motionCam       = 0,	//	AlarmLog12.AlarmTypeでnamedid=0の場合
        ioport          = 1,	//	AlarmLog12.AlarmTypeでnamedid=2の場合
        rs232           = 3,
        videoLossAny    = 4,
        videoLossCam    = 5,
        globalAlm       = 6,	//	EasyDecoder専用
        sceneChange     = 7,	//	EasyDecoder専用
        CmdAlm          = 8,	//	EasyDecoder専用
        CommErr         = 9,    //      EasyDecoder専用

        //Quadra7922
        Intruder        = 0x32,
        /// <summary>
        /// The hex values 0x32 through 0x37 are 50 to 55 in decimal, and 0x34 (52) has no member.
        /// </summary>
        ObjDetect       = 0x33,
        Loitering       = 0x35,
        Direction       = 0x36,
        CrossLine       = 0x37,

        //顔認証対応
        FaceMatchCam    =   0x46, //カメラと顔照合一致確認アラーム
        FaceMatchErr    =   0x47, //カメラと顔照合一致確認異常アラーム


        /// <summary>
        /// These continue after 0x47 (71): Capacity, raid, therm and dvrerr take 100 to 103, and
        /// FaceRecg and EventLink follow with 104 and 105.
        /// </summary>
        Capacity        =   100,
        raid            =   101,
        therm           =   102,
        dvrerr          = 103,      //コネクション通信エラーになったアラーム

        //顔認証ユニット追加対応
        FaceRecg        =   104, //顔認証ユニットが不審者発見したアラーム

        //システム間連携対応
        EventLink       =   105, //システム間連携アラーム

        //火災アラーム追加対応
        FireAlm00       = 200, //火災00の火災発災アラーム
        /// <summary>
        /// Each FireAlmNN equals 200 plus NN, so FireAlm07 is 207, and subtracting 200 from a code
        /// gives its fire number, 0 to 12.
        /// </summary>
        FireAlm01       = 201, //火災01の火災発災アラーム
        FireAlm02       = 202, //火災02の火災発災アラーム
        FireAlm03       = 203, //火災03の火災発災アラーム
        FireAlm04       = 204, //火災04の火災発災アラーム
        FireAlm05       = 205, //火災05の火災発災アラーム
        FireAlm06       = 206, //火災06の火災発災アラーム
        FireAlm07       = 207, //火災07の火災発災アラーム
        FireAlm08       = 208, //火災08の火災発災アラーム
        FireAlm09       = 209, //火災09の火災発災アラーム
        FireAlm10       = 210, //火災10の火災発災アラーム
        FireAlm11       = 211, //火災11の火災発災アラーム
        FireAlm12       = 212, //火災12の火災発災アラーム

    }
}
