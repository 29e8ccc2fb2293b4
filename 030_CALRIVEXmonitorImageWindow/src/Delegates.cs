using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 顔追跡のキャンセル通知
    /// </summary>
    public delegate void FaceTrackCancelDelegate();

    /// <summary>
    /// メイン画面の有効状態設定
    /// </summary>
    public delegate bool MainFormEnableSetDelegate();

    /// <summary>
    /// 再生状態の確認通知
    /// </summary>
    public delegate void MyPlayStatusConfirmHandler(object sender, int state);

    /// <summary>
    /// ポップアップメニューの操作通知
    /// </summary>
    public delegate void MyPopupMenuHandler(object sender, int actionType);

    /// <summary>
    /// イベント受信通知
    /// </summary>
    public delegate void MyRecvHandler(object sender, EventObj e);

    /// <summary>
    /// 顔画像設定の呼び出し
    /// </summary>
    public delegate bool UCSetFaceImageCallDelegate(byte[] imageSource, int opeNo, int x, int y, int w, int h);
}
