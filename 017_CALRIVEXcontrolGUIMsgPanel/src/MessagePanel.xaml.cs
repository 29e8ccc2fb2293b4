using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/********************************
 *    Message Panel control     *
 ********************************/
namespace CALRIVEX.control.GUI.MsgPanel
{
    /// <summary>
    /// MessagePanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MessagePanel : UserControl
    {        
        /// <summary>
        /// 스크롤바를 고려한 너비 계산값
        /// </summary>
        private const double MINUS_WIDTH = 10;
        /// <summary>
        /// 목록에 표시될 최대 항목 수
        /// </summary>
        private const int MAX_ITEM_COUNT = 256;
        /// <summary>
        /// 제거될 항목의 인덱스
        /// </summary>
        private const int DEL_ITEM_INDEX = 255;

        /// <summary>
        /// 생성자
        /// </summary>
        public MessagePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 메시지 표시
        /// </summary>
        /// <param name="msgContents">메시지 내용</param>
        public void MessageDisplay(string msgContents)
        {
            if (Dispatcher.CheckAccess())
            {
                AddMessage(msgContents);
            }
            else
            {
                Dispatcher.Invoke(new Action(delegate { AddMessage(msgContents); }));
            }
        }

        /// <summary>
        /// 메시지 추가
        /// </summary>
        /// <param name="msgContents">메시지 내용</param>
        private void AddMessage(string msgContents)
        {
         // 리스트 박스의 항목의 수가 Max값에 도달하면 가장 오래된것 부터 삭제한다.
            if (msgList.Items.Count == MAX_ITEM_COUNT)
            {
                msgList.Items.RemoveAt(DEL_ITEM_INDEX);
            }

            // 항목을 리스트 박스의 맨 앞에 추가한다.
            ListBoxItem newMsg = new ListBoxItem();
            String timeStamp = DateTime.Now.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            newMsg.Content = timeStamp + "  " + msgContents;
            newMsg.IsTabStop = false;
            newMsg.BorderBrush = Brushes.Black;
            newMsg.Foreground = Brushes.White;
            newMsg.Focusable = false;
            msgList.Items.Insert(0, newMsg);
        }

        /// <summary>
        /// 메시지 지우기
        /// </summary>
        public void MessageClear()
        {
            msgList.Items.Clear();
        }

      
    }
}
