/*
 * Carries one notification from the controller: a message string, a numeric parameter, the SHIFT
 * key state, the shuttle-hold state and an error type. All five values are taken in the
 * constructor and exposed through read-only properties, so an instance never changes after it is
 * built. The shift and shuttle-hold values are enum copies, so later changes on the key-state
 * controller do not reach an event that already exists.
 */
using System;

namespace CALRIVEX.Lib.Cu950
{
    #region Cu950InternalEventArgs クラスの定義

    /// <summary>
    /// Cu950InternalEventArgsのビジネス ロジック コード情報
    /// Cu950コントローラのイベントハンドラで使用する通知引数
    /// </summary>
    /// <remarks>
    /// </remarks>
    //////////////////////////////////////////////
    /// <summary>
    /// Cu950コントローラのイベントハンドラで使用する通知引数
    /// </summary>
    //////////////////////////////////////////////
    internal class Cu950InternalEventArgs : EventArgs
    {
        /// <summary>
        /// コントローラからの受信情報
        /// </summary>
        private String _message;

        /// <summary>
        /// コントローラから取得できるパラメータ
        /// </summary>
        private Int64 _number;

        /// <summary>
        /// シフトキーの状態
        /// </summary>
        private KeyStatus _shift;

        /// <summary>
        /// SHUTTLEキーのシャトルホールドの状態
        /// </summary>
        private ShuttleHoldStatus _shuttleHold;

        /// <summary>
        /// エラータイプ
        /// </summary>
        private ErrorType _err;

        /// <summary>
        /// コントローラからの受信情報を取得します
        /// パラメータがnullの時は、Message文字列、Numberの両方にセットされています。
        /// </summary>
        /// <value> 通知引数</value>
        public String Message
        {
            get
            {
                // Returned exactly as passed to the constructor. Nothing checks it for null.
                return _message;
            }
        }

        /// <summary>
        /// コントローラから取得できるパラメータを取得します
        /// </summary>
        /// <value>パラメータ</value>
        public Int64 Number
        {
            get
            {
                // The Int64 passes through unchanged, and no range is enforced.
                return _number;
            }
        }

        /// <summary>
        /// シフトスイッチの状態を取得します
        /// </summary>
        /// <value>シフトスイッチの状態</value>
        public KeyStatus Shift
        {
            // Holds the SHIFT state as it was when the instance was constructed.
            get { return _shift; }
        }

        /// <summary>
        /// SHUTTLEキーのシャトルホールドの状態を取得します
        /// </summary>
        /// <value>SHUTTLEキーのシャトルホールドの状態</value>
        public ShuttleHoldStatus ShuttleHold
        {
            get { return _shuttleHold; }
        }

        /// <summary>
        /// エラータイプを取得します
        /// </summary>
        /// <value> エラータイプ</value>
        public ErrorType Error
        {
            get
            {
                // ErrorType shares the PortNumberError and PortRepeatError names with
                // TcpListenerStatus, but the two are separate enums with different numeric values
                // (1 here, 5 there for PortNumberError). Converting between them therefore needs
                // an explicit mapping, not a cast.
                return _err;
            }
        }


        /// <summary>
        /// 文字列情報とパラメータを使用して、通知引数クラスをインスタンス化します
        /// </summary>
        /// <param name="message">文字列情報</param>
        /// <param name="number">数値</param>
        /// <param name="shift">シフトキーの状態</param>
        /// <param name="shuttleHold">シャトルホールドの状態</param>
        /// <param name="err">エラータイプ</param>
        /// <remarks>
        /// </remarks>
        //////////////////////////////////////////////
        /// <summary>
        /// 文字列情報とパラメータを使用して、通知引数クラスをインスタンス化します
        /// </summary>
        /// <param name="message">文字列情報</param>
        /// <param name="number">数値</param>
        /// <param name="shift">シフトキーの状態</param>
        /// <param name="shuttleHold">シャトルホールドの状態</param>
        /// <param name="err">エラータイプ</param>
        //////////////////////////////////////////////
        public Cu950InternalEventArgs(String message, Int64 number, KeyStatus shift, ShuttleHoldStatus shuttleHold, ErrorType err)
        {
            // 文字列情報
            _message = message;

            // パラメータ
            _number = number;

            // シフトキーの状態
            _shift = shift;

            // シャトルホールドの状態
            _shuttleHold = shuttleHold;

            // エラータイプ
            _err = err;
        }
    }
    #endregion
}
