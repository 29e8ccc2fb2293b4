/*
 * Pack = 1 removes all padding, so each header is the plain sum of its fields: Marshal.SizeOf
 * gives 18 bytes for DATA_FRAME_HEADER and 10 for PLAYER_FRAME_HEADER.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DATA_FRAME_HEADER
{
    public Byte V;
    public Byte A;
    public int TotalLength;
    public int CameraID;
    public Byte StreamingMode;
    public Byte KeyFlag;
    public short FrameWidth;
    public short FrameHeight;
    public short MotionTime;
};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PLAYER_FRAME_HEADER
{
    public Byte V, A, V2, I;
    public Int16 infoLength;
    public Int32 dataLength;
}
