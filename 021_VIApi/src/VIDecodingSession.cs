/*
 * Decodes frames of one video stream whose width, height and codec byte are stored up front,
 * creating the decoder lazily. Init turns the stored codec into a FourCC and replaces any current
 * decoder. Check compares incoming stream parameters with the stored ones. Decode only handles
 * frames whose size matches, building the decoder on first use. CloseDecoder releases it and is
 * also run by the finalizer.
 */
using System;
using Videoinsight.LIB;
using System.Diagnostics;
using System.Drawing.Imaging;

public class VIDecodingSession
{
    private VI_Decoder m_decoder;

    public VI_Decoder Decoder
    {
        get { return m_decoder; }
    }

    private int m_cameraID;
    private int m_width;
    private int m_height;
    private VITypes.StreamingMode m_codec;
    private bool m_useHWCodec;

    /// <summary>
    /// decode constructor
    /// </summary>
    /// <param name="cameraID">never used!</param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="codec"></param>
    /// <param name="usehwcodec"></param>
    public VIDecodingSession(int cameraID, int width, int height, Byte codec, bool usehwcodec = false)
    {
        m_decoder = null;
        m_cameraID = cameraID;
        m_width = width;
        m_height = height;
        m_codec = (VITypes.StreamingMode)codec;
        m_useHWCodec = usehwcodec;
    }

    ~VIDecodingSession()
    {
        CloseDecoder();
    }


    public void CloseDecoder()
    {
        if (m_decoder != null)
        {
            m_decoder.Close();
            m_decoder = null;
        }
    }

    public bool Init()
    {
                MediaShare.FourCCValue fourcc = MediaShare.StreamingMode2Fourcc(this.m_codec);
                // Closing first lets Init run repeatedly, for example through the resizing
                // overload, with the previous decoder closed before a new one is made.
                CloseDecoder();
                m_decoder = MediaShare.GetDecoder(m_width, m_height, 24, 24, fourcc, MediaShare.FourCCValue.UNKNOWN, 25, 1, VI_Decoder.CodecsType.openH264, true, m_useHWCodec);
        // Success rests only on GetDecoder returning a non-null decoder.
        return (m_decoder != null);
    }

    public bool Init(int width, int height, Byte codec)
    {
        m_width = width;
        m_height = height;
        m_codec = (VITypes.StreamingMode)codec;
        return Init();
    }

    public bool Check(int width, int height, Byte codec)
    {
        // The stored mode is cast back to int, so a codec byte of 5 matches a stored mode whose
        // value is 5.
        if (this.m_width == width && this.m_height == height && (int)this.m_codec == codec)
        {
            return true;
        }
        else
        {
            Trace.WriteLine("DecodingSession info check failed. [width : " + this.m_width + "," + width + "][Height : " + this.m_height + "," + height + "][codec : " + this.m_codec + "," + (VITypes.StreamingMode)codec + "] ");
            return false;
        }
    }

    public int Decode(Byte[] frame, int width, int height, Byte keyFlag, ref IntPtr imageAddr, ref int imageAddrLength)
    {
        bool bIsKeyFrame = (keyFlag == 1);
        // A frame of another size is not decoded, and the method returns whatever imageAddrLength
        // held on entry.
        if (width == m_width && height == m_height)
        {
            if (m_decoder == null)
            {
                // If Init fails, m_decoder stays null and this frame is skipped without decoding.
                Init();
            }
            if (m_decoder != null)
            {
                m_decoder.DecodingOneFrm(frame, frame.Length, ref imageAddr, ref bIsKeyFrame, ref imageAddrLength, ref width, ref height, false, MediaShare.ScalableQuality.full);
            }
        }
        return imageAddrLength;
    }

    /// <summary>
    /// 計算圖片資料一行的byte數量 . reference from https://msdn.microsoft.com/zh-cn/library/system.drawing.imaging.pixelformat(v=vs.110).aspx
    /// </summary>
    /// <param name="pxFormat"></param>
    /// <returns></returns>
    public static int GetStride(int width, PixelFormat pxFormat)
    {
        // Bits 8 to 15 of a PixelFormat value hold its bits per pixel, so Format24bppRgb gives 24.
        int pix_depth = ((int)pxFormat >> 8) & 0xFF;  // NOTE: https://msdn.microsoft.com/zh-cn/library/system.drawing.imaging.pixelformat(v=vs.110).aspx
        // The row's bits are rounded up to a multiple of 32 and then turned into bytes. For width
        // 10 at 24 bpp: 240 bits, (240+31)/32 = 8 words, times 4 = 32 bytes.
        return (width * pix_depth + 31) / 32 * 4;
    }
}
