/*
 * User control that shows a bounded integer in txtDisp, steps it with previous and next buttons,
 * and takes typed values in an entry box that the entry button reveals. _DisplayNumber holds the
 * value; each path writes it, then refreshes txtDisp with ToStringFormat. The button and Enter
 * paths reject out-of-range input and raise DispChanged, while the DisplayNumber setter clamps
 * instead and raises nothing. The entry box is filtered to digits as the user types.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Text.RegularExpressions;
using System.Diagnostics;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// TextBoxWithUpDownButton.xaml の相互作用ロジックです。
    /// </summary>
    public partial class TextBoxWithUpDownButton : UserControl
    {
        int _DisplayNumber;
        public int MinNumber;
        /// <summary>
        /// Upper bound for the setter clamp and for every input check; MinNumber defaults to 0.
        /// </summary>
        public int MaxNumber = 65535;
        /// <summary>
        /// Passed to int.ToString; null shows the plain number, while "D3" shows 7 as 007.
        /// </summary>
        public string ToStringFormat;
        public TextBoxWithUpDownButton()
        {
            this.InitializeComponent();
        }

        public event EventHandler DispChanged;

        public int DisplayNumber
        {
            get { return _DisplayNumber; }
            // Out-of-range values are clamped, not rejected: with bounds 0 and 65535, 70000 stores
            // 65535 and -5 stores 0.
            set
            {
                // MaxNunverおよびMinNumverを超えた場合はそれぞれの定数を格納
                if (value > this.MaxNumber) _DisplayNumber = this.MaxNumber;
                else if (value < this.MinNumber) _DisplayNumber = this.MinNumber;
                else _DisplayNumber = value;

                // _DisplayNumberと表示がずれている場合は訂正 - 2013.10.16追記
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The text update is queued on the dispatcher, so the setter can be called off
                    // the UI thread; a bad ToStringFormat throws FormatException, which is only
                    // traced.
                    try
                    {
                        txtDisp.Text = _DisplayNumber.ToString(this.ToStringFormat);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.WriteLine(e.ToString());
                    }
                }));

            }
        }

        #region ◆ボタンイベント -----------------------------------
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            int val = _DisplayNumber;
            // A step leaving the range is ignored rather than clamped, so at MinNumber a click
            // changes nothing and raises no event.
            val--;
            // 表示に関する数値範囲のチェック
            if (val < MinNumber || val > MaxNumber) return;

            // 更新処理
            _DisplayNumber = val;
            // The handler already runs on the UI thread with a checked value, so it writes txtDisp
            // directly instead of going through the setter.
            txtDisp.Text = _DisplayNumber.ToString(this.ToStringFormat);

            // 親UserControlへイベントを通知
            if (DispChanged != null) DispChanged(this, new EventArgs());

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            int val = _DisplayNumber;
            // Same as btnPrev_Click in the other direction; at MaxNumber a click does nothing.
            val++;
            // 表示に関する数値範囲のチェック
            if (val < MinNumber || val > MaxNumber) return;

            // 更新処理
            _DisplayNumber = val;
            txtDisp.Text = _DisplayNumber.ToString(this.ToStringFormat);

            // 親UserControlへイベントを通知
            if (DispChanged != null) DispChanged(this, new EventArgs());
        }

        private void btnEntry_Click(object sender, RoutedEventArgs e)
        {
            // The entry box is hidden again by the Enter and LostFocus handlers, so each click
            // reopens it and gives it focus.
            if (txtEntry.Visibility == System.Windows.Visibility.Hidden)
                txtEntry.Visibility = System.Windows.Visibility.Visible;

            txtEntry.Focus();
        }

        private void txtEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                int val = 0;
                int curVal = _DisplayNumber;

                // Input counts only if it parses, differs from the current value and lies in
                // range; typing 70000 with MaxNumber 65535 is dropped, not clamped. The
                // seven-digit filter keeps the text within int range.
                if (int.TryParse(txtEntry.Text, out val) && val!=curVal && val >= MinNumber && val <= MaxNumber)
                {
                    _DisplayNumber = val;
                    txtDisp.Text = _DisplayNumber.ToString(this.ToStringFormat);

                    // 親UserControlへイベントを通知
                    if (DispChanged != null) DispChanged(this, new EventArgs());
                }

                txtEntry.Text = null;
                txtEntry.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void txtEntry_LostFocus(object sender, RoutedEventArgs e)
        {
            txtEntry.Text = null;
            txtEntry.Visibility = System.Windows.Visibility.Hidden;
        }

        private void txtEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps at most 7 digits and drops other characters, so "12a34" becomes "1234";
            // writing Text raises TextChanged again, but that pass finds the text already
            // filtered.
            string s_para = StringCheck_Num(txtEntry.Text.ToString(), 7);
            if (txtEntry.Text.ToString() != s_para)
                txtEntry.Text = s_para;
        }

        #endregion ------------------------------------------------
        /// <summary>
        /// 入力文字列を数値に解析し、文字列が存在する場合はint型に変換し返却する
        /// </summary>
        /// <param name="strInput">入力文字列</param>
        /// <param name="iLength">文字数</param>
        /// <returns>変換した数字文字列</returns>
        private string StringCheck_Num(string strInput, int iLength)
        {
            // Each character is matched on its own, so only ASCII 0-9 pass; the method returns
            // null, not an empty string, when no digit is found.
            Regex reg = new Regex("^[0-9]+$");      // 数字入力用正規表現
            List<char> ListStrings = new List<char>();

            ListStrings.AddRange(strInput.ToCharArray());   // 入力文字列を保存

            string strReturn = null;            // 返却用文字列

            // 入力文字を1文字ずつ解析し数値のみ取得する
            foreach (char c in ListStrings)
            {
                // 数値入力用正規表現(reg)に従った文字のみ格納する
                if (reg.IsMatch(c.ToString()))
                {
                    if (string.IsNullOrEmpty(strReturn)) strReturn = c.ToString();   // 文字が入力されておらず1文字目である場合
                    else strReturn = strReturn + c.ToString();                       // 2文字目からは本格的に文字列格納

                    // Stops once iLength digits are collected; with 7, "123456789" yields
                    // "1234567".
                    if (strReturn.Length >= iLength) break;                          // 文字数が指定文字数を超えた場合は処理終了
                }

            }
            return strReturn;
        }

    }
}
