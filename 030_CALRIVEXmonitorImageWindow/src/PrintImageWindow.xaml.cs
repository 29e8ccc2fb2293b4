/*
 * Shows the print preview control inside a WPF window through the WindowsFormsHost named
 * PreviewArea. Callers set PreviewImage, PreviewImageDateTime, PreviewImageTitle and the Show
 * flags before the window loads. Loaded then attaches the control and passes these values to
 * Preview. The print button hands off to the control's Print, and Closed detaches and disposes the
 * host.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

namespace CALRIVEX.monitor.ImageWindow
{
  /// <summary>
  /// PrintImageWindow.xaml の相互作用ロジック
  /// </summary>
  public partial class PrintImageWindow : Window
  {
    #region PrintImageWindowの定義

    /// <summary>
    /// PrintImageWindowを始期かする。
    /// </summary>
    public PrintImageWindow()
    {
      InitializeComponent();
    }

    /// <summary>
    /// 年月日付エリアを隠す場合falseを指定。
    /// </summary>
    public bool ShowDateTimeItem
    {
      get
      {
        // Reads and writes the control's field directly, so it can be set before Loaded and is
        // used on the next draw.
        return previewUC.ShowDateTimeItem;
      }
      set
      {
        previewUC.ShowDateTimeItem = value;
      }
    }

    /// <summary>タイトルエリアを隠す場合falseを指定。</summary>
    /// <value>タイトルエリアを隠す場合falseを指定。</value>
    public bool ShowTitleItem
    {
      get
      {
        return previewUC.ShowTitleItem;
      }
      set
      {
        previewUC.ShowTitleItem = value;
      }
    }

    #region プレビュー描画パラメタの定義
    /// <summary>プレビュー描画するイメージ</summary>
    public System.Drawing.Image PreviewImage;
    /// <summary>プレビューイメージに添付する年月日。</summary>
    public String PreviewImageDateTime;
    /// <summary>プレビューイメージに添付するタイトル。</summary>
    public String PreviewImageTitle;

    #endregion プレビュー描画パラメタの定義

    #region ウィンドウ制御処理

    /// <summary>
    /// ロード時にイメージを描画
    /// </summary>
    /// <param name="sender">ロードするWindowのPrintImageWindowコントロール。</param>
    /// <param name="e">ロード処理用イベント引数。</param>
    /// <returns>なし<returns>
    private void Window_Loaded(object sender,System.Windows.RoutedEventArgs e)
    {
      // The control is created with the window but is only hosted once the window has loaded.
      PreviewArea.Child = previewUC;
      // Values set after Loaded are not shown, because Preview is only called here.
      if(PreviewImage != null)
      {
        previewUC.Preview(PreviewImage,PreviewImageDateTime,PreviewImageTitle);
      }
    }

    /// <summary>
    /// 終了時に終了イベントを作成
    /// </summary>
    /// <param name="sender">起動元イベント</param>
    /// <param name="e">ウィンドウ終了イベント引数。</param>
    /// <returns>なし<returns>
    private void Window_Closed(object sender,EventArgs e)
    {
      // The child is detached before the host is disposed.
      PreviewArea.Child = null;
      PreviewArea.Dispose();
      previewUC.Dispose();
    }

    /// <summary>
    /// 印刷ボタンクリック時に印刷を実行。
    /// </summary>
    /// <param name="sender">起動元イベント</param>
    /// <param name="e">ウィンドウ印刷ボタン押下時のイベント引数。</param>
    /// <returns>なし<returns>
    private void buttonPrint_Click(object sender,RoutedEventArgs e)
    {
      // Opens the print dialog and prints the page laid out in the preview.
      previewUC.Print();
    }

    #endregion ウィンドウ制御処理

    #region 印刷コンポーネントの制御

    /// <summary>
    /// イメージの印刷プレビュー用のユーザーコントロール
    /// </summary>
    private PrintImagePreviewUC previewUC = new PrintImagePreviewUC();

    #endregion 印刷コンポーネントの制御

    #endregion PrintImageWindowの定義
  }
}
