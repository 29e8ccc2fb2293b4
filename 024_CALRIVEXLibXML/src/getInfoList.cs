/*
 * Codes the kinds of information that can be requested, from UNIT (0) to MONDEVINFO (17), with no
 * gaps in the numbering.
 */
namespace CALRIVEX.Lib.XML
{
    public enum getInfoList
    {
        UNIT = 0,
        AREA= 1,
        MAP = 2,
        MONITOR = 3,
        CAMERA = 4,
        RECORDER = 5,
        SEQUENCE = 6,
        ALARM = 7,
        IPROSUPPORTFUNC= 8,
        DEVICEHEALTH = 9,
        OPERATORINFO = 10,
        BACKUPRECORDER =11,
        RECLATESTINFO = 12,
        RECHISTORY = 13,
        FIREALARMUNIT = 14,
        FACEMATCHINGUNIT = 15,    // 顔認証ユニット
        CLIENTLISTINFO = 16,       // クライアント情報
        MONDEVINFO = 17,
    }
}
