/*
 * Holds the face rectangles reported by the face detector, squared up so that width and height are
 * equal. The constructor reads the first facenum results, moves the longer side's start by half
 * the difference, shrinks that side to the shorter one, and adds one FaceData per face.
 */
using System.Collections.Generic;

namespace PersonRegist
{
    /// <summary>
    /// 顔矩形管理クラス
    /// </summary>
    class FaceDataList : List<FaceData>
    {
        private FaceDataList()
        {
        }
        public FaceDataList(Lib_CFaceDetect.DetectResult_ex[] detResults, int facenum)
        {
            // Only the first facenum entries are read, so detResults must hold at least that many.
            for (int i = 0; i < facenum; i++)
            {
                int iFaceRect1 = detResults[i].rect[0];
                int iFaceRect2 = detResults[i].rect[1];
                int iFaceRect3 = detResults[i].rect[2];
                int iFaceRect4 = detResults[i].rect[3];

                //正方形しか認証できないので、顔矩形が確実に正方形になるよう調整
                //h(4)がw(3)より大きい場合はy(2)方向へ移動する
                if (iFaceRect4 > iFaceRect3)
                {
                    // Example: w = 100, h = 120 gives a difference of 20, so y moves down 10 and h
                    // becomes 100. The next test then fails because w and h are equal.
                    int iWidth = (iFaceRect4 - iFaceRect3);
                    iFaceRect2 += (iWidth / 2);
                    iFaceRect4 = iFaceRect3;
                }

                //w(3)がh(4)より大きい場合はx(1)方向へ移動する
                if (iFaceRect3 > iFaceRect4)
                {
                    int iHeight = (iFaceRect3 - iFaceRect4);
                    // Example: w = 130, h = 100 moves x right by 15 and sets w to 100.
                    iFaceRect1 += (iHeight / 2);
                    iFaceRect3 = iFaceRect4;
                }

                Add(new FaceData(iFaceRect1, iFaceRect2, iFaceRect3, iFaceRect4));
            }
        }
    }

    /// <summary>
    /// 顔矩形情報クラス
    /// </summary>
    class FaceData
    {
        private int x, y, w, h;

        internal int X { get { return x; } }
        internal int Y { get { return y; } }
        internal int W { get { return w; } }
        internal int H { get { return h; } }

        internal FaceData(int x, int y, int w, int h)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.h = h;
        }
    }
}
