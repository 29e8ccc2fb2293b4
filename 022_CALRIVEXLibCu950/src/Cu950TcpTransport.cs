/*
 * Runs a single-client TCP server that accepts one connection on any local address, pulls
 * STX/ETX-framed ASCII messages from it and writes plain ASCII text back. Nothing blocks and
 * nothing runs in the background. A caller polls CheckConnection to accept a waiting client, then
 * polls Read, which returns one complete frame or an empty string. All methods share the _listener
 * and _tcp fields. Read and Write do nothing until StartListener has created the listener and
 * CheckConnection has accepted a client. StopListener, CloseTcpClient and Dispose clear those
 * fields again, so the same object can be started afresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CALRIVEX.Lib.Cu950
{
    #region  Cu950TcpTransport クラスの定義

    /// <summary>
    /// Cu950TcpTransportクラスのビジネス ロジック コード情報
    /// プロトコル、TCP送受信クラス
    /// </summary>
    /// <remarks>
    /// </remarks>
    internal class Cu950TcpTransport : IDisposable
    {
        #region 定数の定義

        /// <summary>
        /// 送信電文の 開始キャラクタです
        /// </summary>
        /// <remarks>
        /// </remarks>
        public const Char STX = '\x02';

        /// <summary>
        /// 送信電文の 終了キャラクタです
        /// </summary>
        /// <remarks>
        /// </remarks>
        public const Char ETX = '\x03';
        #endregion

        #region private宣言

        /// <summary>
        /// TCPListenerのオブジェクト
        /// </summary>
        private TcpListener _listener = null;

        /// <summary>
        /// TCPClientのオブジェクト
        /// </summary>
        private TcpClient _tcp = null;

        /// <summary>
        /// 受信途中の電文（次のReadで続きを受信する）
        /// </summary>
        private List<byte> _data = new List<byte>();

        /// <summary>
        /// STX受信済みフラグ
        /// </summary>
        private bool _receiveStarFlag = false;
        #endregion

        #region -- クラスで定義した関数 --
        #region [TCP/IP接続関連]

        /// <summary>
        /// LAN受信待ち受けを開始する
        /// </summary>
        /// <param name="port">ポート番号　</param>
        /// <returns>TcpListenerStatus Listen  : 正常終了</returns>
        /// <returns>TcpListenerStatus PortNumberError : ポート番号指定不正エラー　</returns>
        /// <returns>TcpListenerStatus PortRepeatError : ポート番号が重複エラー　</returns>
        public TcpListenerStatus StartListener(Int32 port)
        {
            // A second call while already listening keeps the existing listener and reports Listen
            // instead of ListenStart, so the port argument is then ignored.
            if (_listener != null)
            {
                return TcpListenerStatus.Listen;
            }

            try
            {
                _listener = new TcpListener(IPAddress.Any, port);
                // A backlog of 1 is requested for connections that have not yet been accepted.
                _listener.Start(1);
                return TcpListenerStatus.ListenStart;
            }
            catch (ArgumentOutOfRangeException)
            {
                // The TcpListener constructor throws ArgumentOutOfRangeException for a port
                // outside 0 to 65535. Clearing the field lets a later call try again.
                _listener = null;
                return TcpListenerStatus.PortNumberError;
            }
            catch (SocketException)
            {
                // Start throws SocketException when the port cannot be bound, typically because it
                // is already in use. That case is reported as PortRepeatError.
                _listener = null;
                return TcpListenerStatus.PortRepeatError;
            }
        }

        /// <summary>
        /// LAN受信待ち受けを終了する
        /// </summary>
        /// <returns>true : 正常終了</returns>
        /// <returns>false : エラー終了</returns>
        public bool StopListener()
        {
            // Returns false when the listener was never started or has already been stopped.
            if (_listener == null)
            {
                return false;
            }
            // 通信切断
            CloseTcpClient();

            try
            {
                // The accepted client is closed before the listener stops. Both fields end up null
                // whether Stop succeeds or throws, so StartListener can create a new listener
                // afterwards.
                _listener.Stop();
                _listener = null;
                return true;
            }
            catch (SocketException)
            {
                //エラー処理
                _listener = null;
                return false;
            }
        }

        /// <summary>
        /// TCP通信切断 
        /// </summary>
        public void CloseTcpClient()
        {
            // 通信切断
            if (_tcp != null)
            {
                // Clearing the field after Close lets CheckConnection accept the next waiting
                // connection.
                _tcp.Close();
                _tcp = null;
            }
        }

        /// <summary>
        /// 接続状態の取得
        /// </summary>
        /// <returns>状態</returns>
        public TcpListenerStatus CheckConnection()
        {
            if (_listener == null)
            {
                return TcpListenerStatus.Closed;
            }

            if (_tcp == null)
            {
                // Pending looks at the queue without blocking, so AcceptTcpClient below runs only
                // when a connection is already waiting and returns at once. While a client is
                // held, new connections stay in the queue.
                if (_listener.Pending() == true)
                {
                    // 現在接続されているTPCクライアントが存在する場合は、一旦切断
                    CloseTcpClient();

                    _tcp = _listener.AcceptTcpClient();
                    _tcp.ReceiveBufferSize = 128;
                    // EstablishedStart is returned only by the call that accepts. Later calls
                    // report Established until the client is closed.
                    return TcpListenerStatus.EstablishedStart;
                }
                return TcpListenerStatus.Listen;
            }
            return TcpListenerStatus.Established;
        }

        #endregion

        #region [TCP/IP受信]
        /// <summary>
        /// 受信
        /// </summary>
        /// <returns>受信データ</returns>
        public String Read()
        {
            // 受信待機リッスン開始していなかったら、何もしない
            if (_listener == null)
            {
                return String.Empty;
            }

            // TCP接続していなかったら、何もしない
            if (_tcp == null)
            {
                return String.Empty;
            }

            try
            {
                NetworkStream stream = _tcp.GetStream();
                int correctCharCode;
                List<byte> data = _data;
                // 受信データがあるまでループ
                // Because of DataAvailable, the loop stops as soon as the bytes already received
                // are used up, so Read never waits on the network. It returns at the first
                // complete frame, and any bytes after that ETX stay in the stream for the next
                // call. A frame whose ETX has not arrived yet stays in _data for the next call.
                // Example: the bytes 'x', STX, 'A', '1', '+', ETX give "A1+", and the 'x' is
                // dropped.
                while (stream.DataAvailable)
                {
                    // 1文字受信
                    correctCharCode = stream.ReadByte();
                    switch (correctCharCode)
                    {
                        // A new STX restarts the frame and discards any bytes gathered after an
                        // earlier STX that had no ETX.
                        case STX:
                            _receiveStarFlag = true;
                            data.Clear();
                            break;

                        case ETX:
                            // 受信開始していなかったらETXがきても無視
                            if (_receiveStarFlag == true)
                            {
                                // ここまでで電文受信完了
                                _receiveStarFlag = false;
                                byte[] charArray = new byte[data.Count];
                                for (int index = 0; index < data.Count; index++)
                                {
                                    charArray[index] = data[index];
                                }
                                // STX and ETX are never part of the result. The gathered bytes are
                                // decoded as ASCII, which turns any byte above 0x7F into '?'.
                                String correctDate = Encoding.ASCII.GetString(charArray);
                                return correctDate;
                            }
                            break;

                        default:
                            // 受信開始していないブロックは無視
                            if (_receiveStarFlag == true)
                            {
                                data.Add((byte)correctCharCode);
                            }
                            break;
                    }
                }
                // データなし
                // A socket that polls readable with no bytes waiting has reached the end of the
                // stream: the peer closed, so the client is dropped and CheckConnection can accept
                // the next connection.
                if (_tcp.Client.Poll(0, SelectMode.SelectRead) && _tcp.Available == 0)
                {
                    CloseTcpClient();
                }
                return String.Empty;
            }
            catch (ObjectDisposedException)
            {
                // The disposed client is dropped so the next CheckConnection can accept a new
                // connection. The caller just sees no data.
                CloseTcpClient();
                return String.Empty;
            }
        }
        #endregion

        #region [TCP/IP送信]
        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="data">送信データセット</param>
        /// <returns>true : 送信完了</returns>
        /// <returns>false : 送信エラー</returns>
        public bool Write(String data)
        {
            // 受信待機リッスン開始していなかったら、何もしない
            if (_listener == null)
            {
                return false;
            }

            // TCP接続していなかったら、何もしない
            if (_tcp == null)
            {
                return false;
            }

            try
            {
                NetworkStream stream = _tcp.GetStream();
                // The text is sent as given and ASCII-encoded, with no STX/ETX framing added here.
                // The writer is not disposed, which leaves the network stream open for later
                // calls.
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);

                // 指定したデータを書き込みます	          
                writer.Write(data);
                // Flush pushes the buffered characters to the socket before true is returned.
                writer.Flush();
                return true;
            }
            catch (ObjectDisposedException)
            {
                CloseTcpClient();
                return false;
            }
        }
        #endregion
        #endregion

        #region IDisposable のメンバ

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the client before the listener, the same order as StopListener. When disposing
        /// is false, nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                if (_tcp != null)
                {
                    _tcp.Close();
                    _tcp = null;
                }

                if (_listener != null)
                {
                    _listener.Stop();
                    _listener = null;
                }
            }
        }
        #endregion

        #region デバック用ディスプレイ出力関数
        /// <summary>
        /// 画面表示
        /// </summary>
        public void Display()
        {
            if (this._listener != null)
            {
            }
            if (this._tcp != null)
            {
            }
        }
        #endregion
    }
    #endregion
}
