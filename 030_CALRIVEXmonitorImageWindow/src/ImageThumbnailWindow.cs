/*
 * Shows a list of face thumbnails decoded from byte arrays, lets the user pick one of them, and
 * hands the picked image's original bytes and face rectangle to whoever subscribes to
 * UCSetFaceImageCall. The constructor builds the ImageAndCheck items and four parallel position
 * lists. It pre-checks and scrolls to the highest-scoring face, and uses the search mode to decide
 * which action buttons are enabled and shown. The click handlers clear every flag before a new one
 * is set. Each action button finds the checked item, closes the window and raises the event with
 * its own EnumSearch value.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Collections.ObjectModel;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// ThumbnailListWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ThumbnailListWindow : Window
    {

        
        #region Private Constant
        private const string CATEGORY_TYPE_FACEREGISTRATION = "faceRegistration";
        //RadioButtonListをスクロールさせる際に表示上の見通しを良くするため,3つ程先まで送る
        private const int scrollIndexOffset = 3;
        #endregion Private Constant
        
        // メンバ変数


        private ObservableCollection<ImageAndCheck> imageAndCheck = new ObservableCollection<ImageAndCheck>();
        
        /// <summary>
        /// These four lists are filled in step with imageAndCheck, so index i in each of them holds
        /// the face rectangle of list item i; the action buttons read all four at the checked
        /// item's index.
        /// </summary>
        private Collection<int> facePos_x = new Collection<int>();
        private Collection<int> facePos_y = new Collection<int>();
        private Collection<int> facePos_w = new Collection<int>();
        private Collection<int> facePos_h = new Collection<int>();

        /// <summary>
        /// Holds the mode given to the constructor; setSearchVisibility receives the mode as a
        /// parameter rather than reading this field.
        /// </summary>
        private int _Searchmode;

        /// <summary>
        /// ThumbnailListWindowの初期化
        /// </summary>
        public ThumbnailListWindow(Collection<byte[]> imgs, Collection<float> detectScore, Collection<int> fx, Collection<int> fy, Collection<int> fw, Collection<int> fh,bool isFaceReg, int mode)
        {
            // -1 means no face has been picked. Because the comparison below is strict and starts
            // from 0.0, only a score above zero can be picked, and on ties the first index wins:
            // scores 0.4, 0.9, 0.9 give index 1.
            int maxScoreIndex = -1;
            float maxScore = 0.0f;
            // Only as many items as both imgs and detectScore hold are built; fx, fy, fw and fh
            // are indexed with the same i, so they must hold at least that many entries.
            for (int i = 0; i < imgs.Count && i < detectScore.Count ; i++)
            {
                
                // Each byte array is decoded into a BitmapImage for display, while the same array
                // is also kept in the item so the action buttons can pass on the undecoded data.
                System.Windows.Media.Imaging.BitmapImage BM = new System.Windows.Media.Imaging.BitmapImage();
                MemoryStream MS = new MemoryStream(imgs[i]);
                BM.BeginInit();
                BM.StreamSource = MS;
                BM.EndInit();

                //ListBoxItemの要素の作成
                imageAndCheck.Add(new ImageAndCheck(BM, false,imgs[i]));
                if (maxScore < detectScore[i])
                {
                    maxScore = detectScore[i];
                    maxScoreIndex = i;
                }
                facePos_x.Add(fx[i]);
                facePos_y.Add(fy[i]);
                facePos_w.Add(fw[i]);
                facePos_h.Add(fh[i]);
            }
            // When no score was above zero nothing is pre-checked, so the action buttons do
            // nothing until the user clicks an item.
            if (maxScoreIndex != -1)
            {
                imageAndCheck[maxScoreIndex].IsChecked = true;
            }
            // The collection is placed in the window resources under "ImageAndCheck" before
            // InitializeComponent, so it already exists when the markup is loaded.
            this.Resources["ImageAndCheck"] = imageAndCheck;
            InitializeComponent();
            _Searchmode = mode;
            setSearchVisibility(isFaceReg,mode);            
            // Selecting the same index as the checked item keeps the ListView selection and the
            // radio state in agreement; -1 leaves nothing selected.
            this.m_ListView.SelectedIndex = maxScoreIndex;
            this.m_ListView.Focus();
            
            // Scrolls a few rows past the best face so it is not left at the edge, clamped to the
            // last item. With 10 items and the best at 8: 8 + 3 = 11, clamped to 9. With no pick
            // and 5 items the target is 2; with an empty list it becomes -1 and no scroll takes
            // place.
            int indexTemp = maxScoreIndex + scrollIndexOffset;
            
            if ( indexTemp >  imageAndCheck.Count - 1)
            {
                indexTemp = imageAndCheck.Count - 1;
            }
            if (indexTemp >= 0)
            {
                this.m_ListView.ScrollIntoView(this.m_ListView.Items[indexTemp]);
            }
        }
        /// <summary>
        /// StackPanelのMouseLeftButtonUp処理
        /// 選択中のデータがない場合の処理クリック時、
        /// データがなかった場合に
        /// ClickしたデータをIsCheckすることでOKボタンの検索を可能にする
        /// </summary>
        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {            
            // Clears every flag and then checks the item the ListView has selected, so clicking a
            // row makes that face the one the action buttons use. SelectedIndex must already point
            // at an item when this runs.
            for (Int32 i = 0; i < imageAndCheck.Count; ++i)
            {
                if (imageAndCheck[i].IsChecked == true)
                {
                    imageAndCheck[i].IsChecked = false;
                }
            }
            imageAndCheck[m_ListView.SelectedIndex].IsChecked = true;
        }
        /// <summary>
        /// RadioButtonのPreviewMouseLeftButtonUp処理
        /// RadioButtonにIsCheckを行う処理
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs in the preview phase, before the RadioButton handles the release itself. It
            // clears all flags and moves the ListView selection to the item behind the clicked
            // button, found through its DataContext; the clicked item's own flag is not set here.
            for (Int32 i = 0; i < imageAndCheck.Count; ++i)
            {
                if (imageAndCheck[i].IsChecked == true)
                {
                    imageAndCheck[i].IsChecked = false;
                }
            }
            m_ListView.SelectedIndex = m_ListView.Items.IndexOf(((RadioButton)(sender)).DataContext);
        }
        /// <summary>
        /// 右クリックした場合はスルーになる
        /// </summary>
        private void ListView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        
        }
        /// <summary>
        /// 終了ボタンクリック時のイベント
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Raised with the original image bytes, an EnumSearch value cast to int, and the face's x,
        /// y, width and height.
        /// </summary>
        public event UCSetFaceImageCallDelegate UCSetFaceImageCall;

        /// <summary>
        /// 登録ボタンクリック時のイベント
        /// </summary>
        private void RegistButton_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            // Finds the first checked item; since the click handlers clear all flags before
            // setting one, it is normally the only checked item.
            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            // With no checked item the window stays open and the event is not raised.
            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            // The window is closed first, so the subscriber is called only after Close has
            // returned.
            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFaceRecognition, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);
        }

        /// <summary>
        /// 登録追加ボタンクリック
        /// </summary>
        private void RegistAddButton_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            // Same steps as RegistButton_Click, but requests emRegistForSearch.
            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emRegistForSearch, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);
        }

        /// <summary>
        /// 検索条件1ボタンクリック
        /// </summary>
        private void FaceFilter1Button_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            // Same steps as the other action buttons; only the EnumSearch value differs,
            // emFaceFilter1 here and emFaceFilter2 in the next handler.
            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFaceFilter1, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);
        }
        /// <summary>
        /// 検索条件2ボタンクリック
        /// </summary>
        private void FaceFilter2Button_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFaceFilter2, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);
        }

        /// <summary>
        /// The quick, filter 1 and filter 2 find buttons pass emFind, emFind_Filter1 and
        /// emFind_Filter2 respectively, each with the same checked-item search and close-then-raise
        /// order.
        /// </summary>
        private void KnowWhoQuickButton_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;
            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();
            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFind, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);


        }

        private void KnowWhoFilter1Button_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFind_Filter1, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);


        }

        private void KnowWhoFilter2Button_Click(object sender, RoutedEventArgs e)
        {
            Int32 num = 0;


            for (num = 0; num < imageAndCheck.Count; ++num)
            {
                if (imageAndCheck[num].IsChecked == true)
                {
                    break;
                }
            }

            if (num >= imageAndCheck.Count)
            {
                return;
            }

            // ウインドウを閉じる
            this.Close();

            this.UCSetFaceImageCall(imageAndCheck[num].OrgByte, (int)EnumSearch.emFind_Filter2, facePos_x[num], facePos_y[num], facePos_w[num], facePos_h[num]);
        }

        private void setSearchVisibility(bool isFaceReg, int mode)
        {
            // Sorts the mode into three button groups: registration (emFaceRecognition,
            // emRegistForSearch), face filter (emFaceFilter1, emFaceFilter2) and find (emFind and
            // its two filters). Each group is enabled only when its mode matches, so a mode
            // outside all three disables and hides every action button.
            bool isRegist = mode == (int)EnumSearch.emFaceRecognition || mode == (int)EnumSearch.emRegistForSearch;
            bool isFF = mode == (int)EnumSearch.emFaceFilter1 || mode == (int)EnumSearch.emFaceFilter2;
            bool isKW = mode == (int)EnumSearch.emFind || mode == (int)EnumSearch.emFind_Filter1 || mode == (int)EnumSearch.emFind_Filter2;

            //登録ボタンVisibility
            RegistButton.IsEnabled = isRegist;
            RegistAddButton.IsEnabled = isRegist;
            // Only the registration group depends on isFaceReg: in a registration mode without it
            // the buttons are Collapsed and take no layout space, while in any other mode they are
            // Hidden and keep their space. For example emFind with isFaceReg true still hides
            // them.
            if (isRegist)
            {
                if (isFaceReg)
                {
                    //顔登録画面用
                    RegistButton.Visibility = Visibility.Visible;
                    RegistAddButton.Visibility = Visibility.Visible;
                }
                else
                {
                    //登録フラグなし
                    RegistButton.Visibility = Visibility.Collapsed;
                    RegistAddButton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                //登録コマンドではなかったとき
                RegistButton.Visibility = Visibility.Hidden;
                RegistAddButton.Visibility = Visibility.Hidden;
            }


            //検索条件ボタンVisibility
            //登録フラグなど細かい制御
            KnowWhoFilter1Button.IsEnabled = isKW;
            // The three find buttons are shown and enabled together only for emFind,
            // emFind_Filter1 or emFind_Filter2.
            KnowWhoFilter2Button.IsEnabled = isKW;
            KnowWhoQuickButton.IsEnabled = isKW;
            if (isKW)
            {
                KnowWhoFilter1Button.Visibility = Visibility.Visible;
                KnowWhoFilter2Button.Visibility = Visibility.Visible;
                KnowWhoQuickButton.Visibility = Visibility.Visible;
            }
            else
            {
                KnowWhoFilter1Button.Visibility = Visibility.Hidden;
                KnowWhoFilter2Button.Visibility = Visibility.Hidden;
                KnowWhoQuickButton.Visibility = Visibility.Hidden;
            }


            //検索条件ボタンVisibility
            //登録フラグなど細かい制御
            FaceFilter1Button.IsEnabled = isFF;
            // Shown and enabled together only for the two face filter modes.
            FaceFilter2Button.IsEnabled = isFF;
            if (isFF)
            {
                FaceFilter1Button.Visibility = Visibility.Visible;
                FaceFilter2Button.Visibility = Visibility.Visible;
            }
            else
            {
                FaceFilter1Button.Visibility = Visibility.Hidden;
                FaceFilter2Button.Visibility = Visibility.Hidden;
            }

        }
    }




    /// <summary>
    /// リストアイテムクラス
    /// </summary>
    public class ImageAndCheck : INotifyPropertyChanged
    {
        /// <summary>
        /// Bound list item: the decoded thumbnail, the radio check flag and the undecoded bytes it
        /// came from.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage image;
        private bool m_checked;
        private byte[] m_bytOrg;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageAndCheck(System.Windows.Media.Imaging.BitmapImage entryImage, bool entryChecked, byte[] org)
        {
            this.image = entryImage;
            this.m_checked = entryChecked;
            this.m_bytOrg = org;
        }
        /// <summary>
        /// 画像のプロパティ
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Images
        {
            // The setter raises no PropertyChanged, so a replaced image is not announced to
            // bindings.
            get { return this.image; }
            set { this.image = value; }
        }
        /// <summary>
        /// ラジオボタンのチェックステータスのプロパティ
        /// checkedになっているものを検出する
        /// </summary>
        public bool IsChecked
        {
            get { return m_checked; }
            set
            {
                // Notifies only on an actual change, so clearing an already unchecked item raises
                // nothing.
                if (m_checked != value)
                {
                    m_checked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// オリジナルデータのプロパティ
        /// 検索データ取得時はサムネイルデータではなく
        /// オリジナルデータを与える
        /// </summary>
        public byte[] OrgByte
        {
            // Returns the array passed to the constructor itself, not a copy.
            get
            {
                return m_bytOrg;
            }
        }

        /// <summary>
        /// プロパティ通知用のイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        // プロパティが変更された際にPropertyChangedの通知を送る
        protected void OnPropertyChanged(string info)
        {
            // Without subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
