/*
 * Lays out and draws one printed page holding a bordered frame, an optional date row, an optional
 * title row and the image scaled to fit the space left below them. Preview stores the image and
 * texts in fields and invalidates the preview control. That control then draws from
 * previewDocument, while Print draws from printDocument. Both PrintPage handlers call
 * MakePrintImage, so the preview and the printed page are laid out the same way. The
 * ShowDateTimeItem and ShowTitleItem flags are read on each draw, so changing them only shows
 * after the next Preview call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Windows.Forms;

using CALRIVEX.monitor.ImageWindow.Properties;

namespace CALRIVEX.monitor.ImageWindow
{
  /// <summary>
  /// イメージの印刷プレビュー用ユーザコントロール
  /// </summary>
  public partial class PrintImagePreviewUC : UserControl
  {
    #region PrintImagePreviewUCの定義

    /// <summary>
    /// イメージの印刷プレビュー用ユーザコントロールを初期化する。
    /// </summary>
    public PrintImagePreviewUC()
    {
      InitializeComponent();
      // AutoZoom scales the whole page to the control's size and takes over from the fixed Zoom
      // set in InitializeComponent.
      printPreviewControl.AutoZoom = true;
      // StandardPrintController prints without the page-progress status window that PrintDocument
      // shows by default.
      this.printDocument.PrintController = new StandardPrintController();
    }

    /// <summary>プレビュー表示のイメージを設定する。</summary>
    /// <param name="img">プレビュー表示のイメージ。</param>
    /// <param name="dt">プレビュー表示するイメージの年月日付。</param>
    /// <param name="title">プレビュー表示するタイトル。</param>
    /// <returns>なし。<returns>
    public void Preview(Image img, String dt, String title)
    {
      // A null image is ignored, so the image, date and title from an earlier call stay on show.
      if(img == null)
      {
        return;
      }
      _img = img;
      _datetime = dt;
      _title = title;
      // Makes the preview control build its pages again, which raises previewDocument's PrintPage
      // and reads the fields set just above.
      printPreviewControl.InvalidatePreview();
    }

    /// <summary>プレビュー表示のイメージの印刷を実行する。</summary>
    /// <returns>なし。<returns>
    public void Print()
    {
      // printDialog is bound to printDocument, so the printer and page settings chosen here are
      // the ones that printDocument uses.
      DialogResult result = printDialog.ShowDialog();

      if(result == DialogResult.OK)
      {
        try
        {
          if(printDocument.PrinterSettings.IsValid)
          {
            printDialog.Document.Print();
          }
        }
        catch(Exception e)
        {
          // Printing failures are only traced and are not rethrown, so the window stays open.
          Trace.WriteLine(e.ToString());
        }
      }
    }

    /// <summary>
    /// プレビュー用PrintDocumentのPrintPageイベント処理
    /// </summary>
    /// <param name="sender">送信元プレビュー用PrintDocumentオブジェクト。</param>
    /// <param name="e">PrintDocumentのPrintPageイベント処理用PrintPageEventArgs。</param>
    /// <returns>なし。<returns>
    private void previewDocument_PrintPage(object sender,PrintPageEventArgs e)
    {
      // Shares its drawing code with the print handler so that the preview matches the printed
      // page.
      MakePrintImage(e);
    }

    /// <summary>
    /// PrintDocumentのPrintPageイベント処理
    /// </summary>
    /// <param name="sender">送信元PrintDocumentオブジェクト。</param>
    /// <param name="e">PrintDocumentのPrintPageイベント処理用PrintPageEventArgs。</param>
    /// <returns>なし。<returns>
    private void printDocument_PrintPage(object sender,PrintPageEventArgs e)
    {
      MakePrintImage(e);
    }

    /// <summary>
    /// イメージを印刷する。
    /// </summary>
    /// <param name="e">PrintDocumentのPrintPageイベント処理用PrintPageEventArgs。</param>
    /// <returns>なし。<returns>
    private void MakePrintImage(PrintPageEventArgs e)
    {
      Font fontFrame = null;
      StringFormat strFmt = null;
      Pen border_pen = null;
      // Any exception while drawing is traced, and the page keeps whatever was drawn before it.
      try
      {

        // ドキュメントの印刷可能エリアからイメージ印刷エリアを設定する。
        float mgn = 10f;
        // The sizes are in the page's hundredths of an inch. dt_width is the left indent of the
        // text columns, and dt_border is the x offset where the value column starts.
        float img_mgn = 10f;
        float dt_width = 10f;
        float dt_height = 50f;
        float ttl_height = 50f;
        float ttl_line_height = 0f;
        float dt_border = 250f;
        int border_width = 1;

        // 年月日付エリアの指定がない場合は非表示
        if(!ShowDateTimeItem)
        {
          // A hidden row gets zero height, so the title row and the image move up into its space.
          dt_height = 0;
        }
        
        // タイトルエリアの指定がない場合は非表示
        if(!ShowTitleItem)
        {
          ttl_height = 0;
        }

        // Draws the header text in a copy of the control's font.
        fontFrame = (Font)this.Font.Clone();
        strFmt = new StringFormat();
        strFmt.LineAlignment = StringAlignment.Center;
        border_pen = new Pen(Color.Black,border_width);

        //すべてのイメージエリアの座標と与えられた印刷エリアをロードする。
        RectangleF tmpMArea = e.PageSettings.PrintableArea;

        //印刷エリアが横の場合は、ＸＹを入れ替えて確保する。
        if(e.PageSettings.Landscape)
        {
          // For landscape the width and height are swapped, while X and Y are kept as they are.
          tmpMArea.X = e.PageSettings.PrintableArea.X;
          tmpMArea.Y = e.PageSettings.PrintableArea.Y;
          tmpMArea.Width = e.PageSettings.PrintableArea.Height;
          tmpMArea.Height = e.PageSettings.PrintableArea.Width;
        }

        // Gives the header height above the image: 100 with both rows shown, 50 with one, and 0
        // with none.
        ttl_line_height = dt_height + ttl_height;
        
        // The outer frame sits mgn in from each side of the printable area; for example, a width
        // of 800 gives a frame 780 wide starting at X + 10.
        RectangleF baseArea = new RectangleF((tmpMArea.X + mgn),(tmpMArea.Y + mgn),(tmpMArea.Width - mgn * 2f),(tmpMArea.Height - mgn * 2f));
        e.Graphics.DrawRectangle(border_pen,baseArea.X,baseArea.Y,baseArea.Width,baseArea.Height);

        //日時エリア枠を描画する
        e.Graphics.DrawRectangle(border_pen,baseArea.X,baseArea.Y,baseArea.Width,dt_height);

        //タイトルエリア枠を描画する
        e.Graphics.DrawRectangle(border_pen,baseArea.X,baseArea.Y,baseArea.Width,dt_height + ttl_height);

        //年月日全体エリアがあれば年月日描画を行う
        if(ShowDateTimeItem)
        {
          // The label cell runs from X + 10 to X + 250, and the value cell from X + 250 to 10
          // short of the frame's right edge.
          RectangleF dt_title_area = new RectangleF(baseArea.X + dt_width,baseArea.Y,dt_border - dt_width,dt_height);
          RectangleF dt_area = new RectangleF(baseArea.X + dt_border,baseArea.Y,baseArea.Width - dt_border - dt_width,dt_height);
          e.Graphics.DrawString(Resources.msg2118 ,fontFrame,Brushes.Black,dt_title_area,strFmt);
          e.Graphics.DrawString(_datetime,fontFrame,Brushes.Black,dt_area,strFmt);
        }
        
        //タイトルエリアがあればタイトル描画を行う。
        if(ShowTitleItem)
        {
          // Uses the same two columns as the date row, one row lower.
          RectangleF tmpTitleArea1 = new RectangleF(baseArea.X + dt_width,(baseArea.Y + dt_height),dt_border - dt_width,ttl_height);
          RectangleF tmpTitleArea2 = new RectangleF((baseArea.X + dt_border),(baseArea.Y + dt_height),(baseArea.Width - dt_border - dt_width),ttl_height);
          e.Graphics.DrawString(Resources.msg2119,fontFrame,Brushes.Black,tmpTitleArea1,strFmt);
          e.Graphics.DrawString(_title,fontFrame,Brushes.Black,tmpTitleArea2,strFmt);
        }
        
        //とにかく、できることから実行する。
        if(_img != null)
        {
          // The image box is inset by mgn + img_mgn (20) on each side and starts below the header
          // rows.
          RectangleF tmpImgArea = new RectangleF((tmpMArea.X + mgn + img_mgn),(tmpMArea.Y + mgn + ttl_line_height + img_mgn),(tmpMArea.Width - mgn * 2f - img_mgn * 2f),(tmpMArea.Height - mgn * 2f - ttl_line_height - img_mgn * 2f));
          float f_width = _img.Size.Width;
          float f_height = _img.Size.Height;
          
          try
          {
            // Picks width-fit or height-fit so the image keeps its aspect ratio and stays inside
            // the box. Where the box and the image have the same orientation, the ratios are
            // compared scaled by 1000. On the image side this is integer division, so an image
            // with a zero dimension throws DivideByZeroException there. Example: box 700×500 and
            // image 800×400 give 1400 < 2000, so the width fits: 700 × 350.
            if(tmpImgArea.Width > tmpImgArea.Height)
            {
              //横の場合高さを元に
              if(_img.Size.Width > _img.Size.Height)
              {
                //横の場合
                //イメージの面積比が大きい場合高さを求める
                if(1000 * tmpImgArea.Width / tmpImgArea.Height < 1000 * _img.Size.Width / _img.Size.Height)
                {
                  f_width = tmpImgArea.Width;
                  f_height = f_width * _img.Size.Height / _img.Size.Width;
                }
                //小さい場合幅を求める
                else
                {
                  f_height = tmpImgArea.Height;
                  f_width = f_height * _img.Size.Width / _img.Size.Height;
                }
              }
              else
              {
                //縦の場合
                f_height = tmpImgArea.Height;
                // A portrait image in a landscape box is fitted to the height; its width then
                // stays below the box height, and so below the box width.
                f_width = f_height * _img.Size.Width / _img.Size.Height;
              }
            }
            else
            {
              //縦の場合幅を求める
              if(_img.Size.Width >= _img.Size.Height)
              {
                //横の場合
                f_width = tmpImgArea.Width;
                // A landscape or square image in a portrait or square box is fitted to the width;
                // its height then stays within the box.
                f_height = f_width * _img.Size.Height / _img.Size.Width;
              }
              else
              {
                //縦の場合
                //イメージの面積比が大きい場合高さを求める
                if(1000 * tmpImgArea.Height / tmpImgArea.Width < 1000 * _img.Size.Height / _img.Size.Width)
                {
                  f_height = tmpImgArea.Height;
                  f_width = f_height * _img.Size.Width / _img.Size.Height;
                }
                //小さい場合幅を求める
                else
                {
                  f_width = tmpImgArea.Width;
                  f_height = f_width * _img.Size.Height / _img.Size.Width;
                }
              }
            }

            // The image is placed at the box's top-left corner and is not centred.
            e.Graphics.DrawImage(_img,tmpImgArea.X,tmpImgArea.Y,f_width,f_height);
          }
          catch(DivideByZeroException)
          {
            if(_img != null)
            {
              // Fallback: the image is stretched over the whole printable area, with no aspect
              // ratio kept and no regard for the header rows.
              RectangleF tmpPArea = e.PageSettings.PrintableArea;
              e.Graphics.DrawImage(_img,tmpPArea);
            }
          }
        }
      }
      catch(Exception exc)
      {
        Trace.WriteLine(exc.ToString());
      }
      finally
      {
        if(fontFrame != null)
        {
          fontFrame.Dispose();
        }
        if(strFmt != null)
        {
          strFmt.Dispose();
        }
        if(border_pen != null)
        {
          border_pen.Dispose();
        }
      }
    }

    #endregion PrintImagePreviewUCの定義

    #region 内部変数の定義

    /// <summary>印刷するイメージ</summary>
    private Image _img;
    /// <summary>印刷するイメージに合わせる日付</summary>
    private String _datetime;
    /// <summary>印刷するイメージに合わせるタイトル</summary>
    private String _title = String.Empty;
    #endregion 内部変数の定義

    /// <summary>
    /// PrintPreviewControl,PrintDocument,PrintDialog等コンポーネントを管理する変数
    /// </summary>
    private IContainer components;

    /// <summary>年月日付エリアを隠す場合falseを指定</summary>
    public bool ShowDateTimeItem = true;
    /// <summary>タイトルエリアを隠す場合falseを指定</summary>
    public bool ShowTitleItem = true;

    #region  ユーザーコントロールのオーバーロード

    /// <summary>
    ///  使用されているリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion ユーザーコントロールのオーバーロード

    /// <summary>
    /// プリントプレビューコントロール等のコンポーネントを維持するプライベート変数
    /// </summary>
    private PrintPreviewControl printPreviewControl;
    /// <summary>
    /// プリントドキュメント
    /// </summary>
    private PrintDocument printDocument;
    /// <summary>
    /// プレビュー用プリントドキュメント
    /// </summary>
    private PrintDocument previewDocument;
    /// <summary>
    /// プリントダイアログ
    /// </summary>
    private PrintDialog printDialog;

    #region Component Designer generated code

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent() {
      this.printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
      this.printDocument = new System.Drawing.Printing.PrintDocument();
      this.previewDocument = new System.Drawing.Printing.PrintDocument();
      this.printDialog = new System.Windows.Forms.PrintDialog();
      
      this.SuspendLayout();
      
      // 
      // printPreviewControl
      // 
      this.printPreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.printPreviewControl.Document = this.previewDocument;
      this.printPreviewControl.Location = new System.Drawing.Point(0, 0);
      this.printPreviewControl.Name = "printPreviewControl";
      this.printPreviewControl.Size = new System.Drawing.Size(150, 150);
      this.printPreviewControl.TabIndex = 0;
      this.printPreviewControl.Zoom = 0.11633875106929;
      // 
      // printDocument
      // 
      this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_PrintPage);
      // 
      // previewDocument
      // 
      this.previewDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.previewDocument_PrintPage);
      // 
      // printDialog
      // 
      this.printDialog.Document = this.printDocument;
      this.printDialog.UseEXDialog = true;

      //      
      // PrintImagePreviewUC
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F,12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.printPreviewControl);
      this.Name = "PrintImagePreviewUC";
      this.ResumeLayout(false);
    }

    #endregion Component Designer generated code

  }
}
