/*
 * Decides, for each message received from the keyboard, whether it is passed on. Repeated reports
 * are thinned out, and different input types cannot act at once. Keep routes a message by its
 * first character: 'A' for push buttons, 'B' for the joystick, 'C' for a combined jog-dial and
 * shuttle report; anything else passes unchanged. Held inputs live in _keepDictionary, keyed by
 * the part of the message that identifies them and tagged with a KeyType and the time last
 * received. Each handler refuses its input while an entry of a conflicting type is held, and
 * per-type next-allowed times throttle repeats. The Make*List methods let a caller find entries
 * that have timed out or are due for a deferred send, then remove them.
 */
using System;
using System.Collections.Generic;

namespace CALRIVEX.Lib.Cu950
{
    #region Cu950KeyStatusController クラスの定義
    /// <summary>
    /// Cu950KeyStatusClassビジネス ロジック コード情報
    /// 『L』『H』キー状態を管理するクラス
    /// </summary>
    /// <remarks>
    /// </remarks>
    //////////////////////////////////////////////
    /// <summary>
    /// Cu950KeyStatusClass
    /// </summary>
    //////////////////////////////////////////////
    internal class Cu950KeyStatusController
    {
        #region 定数の宣言

        /// <summary>
        /// キーのクリアは 
        /// キーダウン報告からこの時間が経過で自動セット
        /// (キー順序が狂って入ってきても安心してね対策)
        /// </summary>
        //////////////////////////////////////////////
        // キーの保持時間 30秒
        //////////////////////////////////////////////
        private const UInt32 TIMEOUT_KEY_CLEAR = 30000;

        /// <summary>
        /// ジョグダイヤルの保持時間
        /// </summary>
        //////////////////////////////////////////////
        // キーの保持時間
        //////////////////////////////////////////////
        private const UInt32 JOGDIAL_KEEP_TIME = 500;

        /// <summary>
        /// シャトルの保持時間
        /// </summary>
        //////////////////////////////////////////////
        // キーの保持時間
        //////////////////////////////////////////////
        private const UInt32 SHUTTLING_KEEP_TIME = 500;
        #endregion

        #region private宣言
        /// <summary>
        /// 装置からの受信状態管理テーブル
        /// </summary>
        //////////////////////////////////////////////
        // キーが押されてから離されるまでの状態管理テーブル
        //////////////////////////////////////////////
        private Dictionary<String, status> _keepDictionary;

        /// <summary>
        /// 押しボタン最終制御時間
        /// </summary>
        //////////////////////////////////////////////
        // 前回、押しボタン処理を実行した時間 
        //////////////////////////////////////////////
        private DateTime _pushSwitchNextTime;

        /// <summary>
        /// xyz最終制御時間
        /// </summary>
        //////////////////////////////////////////////
        // 前回、xyz処理を実行した時間 
        //////////////////////////////////////////////
        private DateTime _joystickNextTime;

        /// <summary>
        /// ジョグダイヤル最終制御時間
        /// </summary>
        //////////////////////////////////////////////
        // 前回、ジョグダイヤル処理を実行した時間 
        //////////////////////////////////////////////
        private DateTime _jogDialNextTime;

        /// <summary>
        /// シャトル(ズーム、フォーカス、絞り)最終制御時間
        /// </summary>
        //////////////////////////////////////////////
        // 前回、シャトル処理を実行した時間 
        //////////////////////////////////////////////
        private DateTime _shuttlingNextTime;

        /// <summary>
        /// SHIFTキーの押下状態
        /// </summary>
        private KeyStatus _shift;

        /// <summary>
        /// SHUTTLEキーのシャトルホールドの状態
        /// </summary>
        private ShuttleHoldStatus _shuttleHold;

        /// <summary>
        /// 押しボタン制御間隔 (100ms-15000ms)
        /// </summary>
        private UInt16 _pushSwitchInterval;

        /// <summary>
        /// xyz制御間隔 (50ms-15000ms)
        /// </summary>
        private UInt16 _joystickInterval;

        /// <summary>
        /// ジョグダイヤル制御間隔 (0＝制御しない、  50ms-15000ms)
        /// </summary>
        private UInt16 _jogdialInterval;

        /// <summary>
        /// シャトル(ズーム、フォーカス、絞り)制御間隔 
        /// </summary>
        private UInt16 _shuttlingInterval;

        /// <summary>
        /// 動作フラグ
        /// </summary>
        //////////////////////////////////////////////
        // シャトル受信後、動作要求フラグ
        //////////////////////////////////////////////
        private Boolean _shuttlingEffectiveFlag;
        #endregion

        #region プロパティ
        /// <summary>
        /// SHIFTキーの押下状態を取得します
        /// </summary>
        /// <value>SHIFTキーの押下</value>
        public KeyStatus Shift
        {
            get
            {
                return _shift;
            }

            set
            {
                _shift = value;
            }
        }

        /// <summary>
        /// SHUTTLEキーのシャトルホールドの状態を取得します
        /// </summary>
        /// <value>SHUTTLEキーのシャトルホールドの状態</value>
        public ShuttleHoldStatus ShuttleHold
        {
            get
            {
                return _shuttleHold;
            }

            // While On, KeepPushSwitch refuses every press except "I", and KeepJoystick and
            // KeepShuttling refuse all input.
            set
            {
                _shuttleHold = value;
            }
        }

        /// <summary>
        /// 押しボタン制御間隔を取得または設定します
        /// </summary>
        /// <value>押しボタン制御間隔</value>
        public UInt16 PushSwitchInterval
        {
            get
            {
                return _pushSwitchInterval;
            }

            // No range is checked. The value is added as milliseconds to the current time to give
            // the next-allowed time, so 0 lets repeats through as soon as the clock advances.
            set
            {
                _pushSwitchInterval = value;
            }
        }

        /// <summary>
        /// xyz移動間隔を取得または設定します
        /// </summary>
        /// <value>xyz移動間隔</value>
        public UInt16 JoystickInterval
        {
            get
            {
                return _joystickInterval;
            }

            set
            {
                _joystickInterval = value;
            }
        }

        /// <summary>
        /// ジョグダイヤル移動間隔を取得または設定します
        /// </summary>
        /// <value>ジョグダイヤル移動間隔</value>
        public UInt16 JogDialInterval
        {
            get
            {
                return _jogdialInterval;
            }

            set
            {
                _jogdialInterval = value;
            }
        }

        /// <summary>
        /// シャトル移動間隔を取得または設定します
        /// </summary>
        /// <value>シャトル移動間隔</value>
        public UInt16 ShuttlingInterval
        {
            get
            {
                return _shuttlingInterval;
            }

            set
            {
                _shuttlingInterval = value;
            }
        }
        #endregion

        /// <summary>
        /// Cu950KeyStatusControllerクラスのインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// </remarks>
        public Cu950KeyStatusController()
        {
            // Only the table and the two states are set here. The intervals stay 0 until their
            // properties are assigned. The four next-allowed times keep DateTime's default,
            // DateTime.MinValue, so the first input of each type is never throttled.
            _keepDictionary = new Dictionary<String, status>();
            _shift = KeyStatus.Up;
            _shuttleHold = ShuttleHoldStatus.Off;
        }

        /// <summary>
        /// リセット。
        /// すべてのStatus.Upに戻します
        /// </summary>
        /// <remarks>
        /// </remarks>
        public void Clear()
        {
            // Returns every state to that of a fresh instance, except the four interval settings,
            // which are kept.
            _keepDictionary.Clear();
            _shift = KeyStatus.Up;
            _shuttleHold = ShuttleHoldStatus.Off;

            // 制御時間クリア
            _pushSwitchNextTime = DateTime.MinValue;
            _joystickNextTime = DateTime.MinValue;
            _jogDialNextTime = DateTime.MinValue;
            _shuttlingNextTime = DateTime.MinValue;
            _shuttlingEffectiveFlag = false;
        }

        /// <summary>
        /// キーを追加
        /// </summary>
        /// <param name="key">キーID文字列名</param> 
        /// <param name="type">キーの種類</param>
        /// <param name="t">状態が追加された時間</param> 
        private void Add(String key, KeyType type, DateTime t)
        {
            // Dictionary.Add throws ArgumentException for a key already present. Every caller
            // therefore first checks ContainsKey or removes all entries of the type.
            status st = new status();
            st.type = type;
            st.ReceptionTime = t;

            // 押下フラグを追加
            _keepDictionary.Add(key, st);
        }

        /// <summary>
        /// キーを削除(未保持)
        /// </summary>
        /// <param name="key">キーID文字列名</param>
        public void Remove(String key)
        {
            // A key that is not held is ignored.
            _keepDictionary.Remove(key);
        }

        /// <summary>
        /// キーを指定した種類を削除(未保持)。
        /// </summary>
        /// <param name="type">キーの種類</param>
        /// <remarks>
        /// </remarks>
        public void RemoveType(KeyType type)
        {
            // Keys are collected first because removing from _keepDictionary while a foreach is
            // enumerating it throws InvalidOperationException.
            List<String> list = new List<String>();
            MakeKeepList(type, list);
            while (list.Count > 0)
            {
                this.Remove(list[0]);
                list.RemoveAt(0);
            }
        }

        /// <summary>
        /// status.Downで一定時間経過したキーのリスト作成
        /// </summary>
        /// <param name="list">リストを格納する配列</param>
        public void MakeTimeoutList(List<String> list)
        {
            // Appends to the caller's list without clearing it, and looks at entries of every
            // type. Identical repeated reports refresh ReceptionTime, so only an entry not
            // re-reported for 30,000 ms qualifies: one last received at t=2,000 appears from
            // t=32,000.
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
                if (DateTime.Now >= kvp.Value.ReceptionTime.AddMilliseconds(TIMEOUT_KEY_CLEAR))
                {
                    list.Add(kvp.Key);
                }
            }
        }

        /// <summary>
        /// ジョグダイヤルで一定時間経過したキーのリスト作成
        /// </summary>
        /// <param name="list">リストを格納する配列</param>
        public void MakeJogDialReleaseList(List<String> list)
        {
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
                // Only JogDial entries whose last report is at least 500 ms old are listed. The
                // table itself is not changed here.
                if (kvp.Value.type == KeyType.JogDial && DateTime.Now >= kvp.Value.ReceptionTime.AddMilliseconds(JOGDIAL_KEEP_TIME))
                {
                    list.Add(kvp.Key);
                }
            }
        }

        /// <summary>
        /// シャトルで一定時間経過したキーのリスト作成
        /// </summary>
        /// <param name="list">リストを格納する配列</param>
        public void MakeShuttlingExecutionList(List<String> list)
        {
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
                // A shuttle entry is listed only when three things hold. KeepShuttling must have
                // stored a new value since the last listing (_shuttlingEffectiveFlag). The
                // shuttling interval must have run out. That value must not have been re-reported
                // for 500 ms, because re-reports refresh ReceptionTime and push this moment back.
                if (kvp.Value.type == KeyType.Shuttling)
                {
                    // 制御間隔が来た？
                    if (_shuttlingEffectiveFlag == true && DateTime.Now >= _shuttlingNextTime)
                    {
                        // 前回の押し時刻に対して、シャトル保持時間が経過している？　
                        if (DateTime.Now >= kvp.Value.ReceptionTime.AddMilliseconds(SHUTTLING_KEEP_TIME))
                        {
                            //制御間隔が来るまでは、周期ごとの送信をとめる
                            list.Add(kvp.Key);
                            // Listing restarts the interval and clears the flag, so each stored
                            // value is listed at most once. Example with an interval of 1000: a
                            // value listed at t=5,000 allows the next listing from t=6,000, and
                            // only after another new value.
                            _shuttlingNextTime = DateTime.Now.AddMilliseconds(this._shuttlingInterval);
                            _shuttlingEffectiveFlag = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定した種類で保持中のリストを作成
        /// </summary>
        /// <param name="type">キーの種類、NoAppointmentのときは指定なしと扱う</param>
        /// <param name="list">リストを格納する配列</param>
        public void MakeKeepList(KeyType type, List<String> list)
        {
            // Appends without clearing the list. NoAppointment matches every entry.
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
                // NoAppointmentの場合はすべて適合
                if (type == KeyType.NoAppointment ||
                    type == kvp.Value.type)
                {
                    list.Add(kvp.Key);
                }
            }
        }

        /// <summary>
        /// 指定した種類で保持中のキーの数
        /// </summary>
        /// <param name="type">キーの種類、NoAppointmentのときは指定なしと扱う</param>
        /// <returns>同じ種類のキー(押下したまま)存在数</returns>
        public int Count(KeyType type)
        {
            // NoAppointment counts every held entry, of any type.
            int count = 0;
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
                // NoAppointmentの場合はすべて適合
                if (type == KeyType.NoAppointment ||
                    type == kvp.Value.type)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 指定キーのタイプを確認
        /// </summary>
        /// <param name="key">キーの文字列名</param>
        /// <returns>キーの種類</returns>
        public KeyType CheckKeyType(String key)
        {
            if (_keepDictionary.ContainsKey(key))
            {
                return _keepDictionary[key].type;
            }
            // NoAppointment is also returned for a key that is not held.
            return KeyType.NoAppointment;
        }

        /// <summary>
        /// 連続したキーを保持しなければならないキーの処理
        /// 押しボタン⇒xyz⇒ジョグダイヤル⇒シャトル
        /// </summary>
        /// <param name="data">送信文字列</param>
        /// <returns>true:送信する</returns>
        /// <returns>false:送信しない</returns>
        public Boolean Keep(ref String data)
        {
            // Substring(0, 1) throws ArgumentOutOfRangeException for an empty string, so data must
            // hold at least one character. Messages with any other first character are passed on
            // unchanged and never recorded. Only the 'C' handler rewrites data.
            switch (data.Substring(0, 1))
            {
                case "A":
                    return KeepPushSwitch(ref data);

                case "B":
                    return KeepJoystick(ref data);

                case "C":
                    return KeepJogShuttle(ref data);

                default:
                    return true;
            }
        }

        /// <summary>
        /// 押しボタン状態からの処理 
        /// </summary>
        /// <param name="data">送信文字列</param>
        /// <returns>true:送信する</returns>
        /// <returns>false:送信しない</returns>
        private Boolean KeepPushSwitch(ref String data)
        {
            // xyz,ジョグダイヤル処理実行中は、制御中止
            if (Count(KeyType.Joystick) != 0 ||
                Count(KeyType.JogDial) != 0)
            {
                // お断り
                return false;
            }

            //トリガー+IDキー部抽出
            String key = data.Substring(1, 1);

            //押下/解除の設定
            String value = data.Substring(2, 1);

            //////////////////////////////////////////////
            //  押下
            //   目的:  順次押下可能なキー以外の複数同時押しはサケル
            //////////////////////////////////////////////
            if (value.CompareTo("+") == 0)
            {
                // Shiftのときは順次押下を間違えたときの復帰制御を行わない。
                // シャトルホールドのときは順次押下を間違えたときの復帰制御を行わない。
                if (key.CompareTo("I") != 0)
                {
                    // Every press except key "I" is refused while shuttle hold is on or a shuttle
                    // entry is held. Key "I" skips both checks but still meets the duplicate and
                    // simultaneous-press rules below.
                    if (_shuttleHold == ShuttleHoldStatus.On)
                    {
                        // お断り
                        return false;
                    }
                    //シャトル解除待ち
                    if (Count(KeyType.Shuttling) != 0)
                    {
                        // お断り
                        return false;
                    }
                }

                /////////////////////////////////////////////
                // 未定義導通チェック
                /////////////////////////////////////////////
                if (_keepDictionary.ContainsKey(key))
                {
                    // キー押下済み
                    // 受信した時間を更新して、何もしないお断り
                    _keepDictionary[key].ReceptionTime = DateTime.Now; 
                    // A repeated press of a key already held only refreshes its time, which keeps
                    // it out of MakeTimeoutList, and it is not forwarded again.
                    return false;
                }

                //途中からでも良いキー？
                if (_keepDictionary.ContainsKey("M"))
                {
                    // 同時押しカウント
                    if (Count(KeyType.PushSwitch) >= 2)
                    {
                        // While "M" is held, one more button from the list below may join it. "M"
                        // itself counts as a held push switch, so a second extra key is refused.
                        return false;
                    }
                    switch (key)
                    {
                        // 押下許可: 順次押下(同時押し)可能なボタン
                        case "R":
                        case "S":
                        case "L":
                        case "D":
                        case "X":
                        case "Y":
                        case "d":
                        case "f":
                        case "P":
                        case "T":
                        case "h":
                        case "W":
                        case "U":
                            break;
                        // 離れていないのに次を押した場合　　　　　
                        default:
                            return false;
                    }
                }
                else
                {
                    // 同時押しカウント
                    if (Count(KeyType.PushSwitch) >= 1)
                    {
                        // Without "M" held, only one push button may be down at a time. A second
                        // press is refused until the first is released.
                        return false;
                    }
                }

                // The key is recorded before the interval check. A press that the interval refuses
                // is therefore still held, and its release is matched later.
                Add(key, KeyType.PushSwitch, DateTime.Now);

                // 保持時間が経過したときは、OK
                int number;
                // For a single character, int.TryParse succeeds only for '0' to '9'. Digit keys
                // therefore skip the interval and always pass, though they still restart it.
                if (int.TryParse(key, out number) == false)
                {
                    // Example with an interval of 300 ms: "R" pressed at t=0 passes and sets the
                    // next time to 300. After its release, a press of "S" at t=200 is refused (200
                    // <= 300), while one at t=400 would pass.
                    if (DateTime.Now <= _pushSwitchNextTime)
                    {
                        return false;
                    }
                }
                _pushSwitchNextTime = DateTime.Now.AddMilliseconds(this._pushSwitchInterval);
                return true;
            }

            /////////////////////////////////////////////
            //離す(押下していなかったら何もしない)
            /////////////////////////////////////////////
            if (_keepDictionary.ContainsKey(key))
            {
                // Any third character other than "+" counts as a release, and data needs at least
                // three characters for the Substring calls above. A release is forwarded only for
                // a key in the table, and that key is then freed.
                this.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// XYZキー状態からの処理 
        /// </summary>
        /// <param name="data">送信文字列</param>
        /// <returns>true:送信する</returns>
        /// <returns>false:送信しない</returns>
        private Boolean KeepJoystick(ref String data)
        {
            // 押しボタン処理実行中は、実行中止
            // ジョグダイヤル処理実行中は、制御中止
            // シャトル処理実行中は、制御中止
            if (Count(KeyType.PushSwitch) != 0 ||
                Count(KeyType.JogDial) != 0 ||
                Count(KeyType.Shuttling) != 0)
            {
                // The joystick is refused while any push button, jog dial or shuttle entry is
                // held.
                return false;
            }

            // シャトルホールド対象のときは何もしない
            if (_shuttleHold == ShuttleHoldStatus.On)
            {
                return false;
            }

            //ニュートラル状態？＝解除処理
            if (data.CompareTo("B@00000") == 0)
            {
                // 保持しているキーを未保持状態にする
                if (Count(KeyType.Joystick) != 0)
                {
                    // "B@00000" is compared against the whole message and clears the held
                    // position. It is forwarded only when something was held, so a run of neutral
                    // reports is sent once.
                    RemoveType(KeyType.Joystick);
                    return true;
                }
                return false;
            }
            else
            {
                // ＸＹＺキー状態が押下状態中
                if (Count(KeyType.Joystick) != 0)
                {
                    // マップに登録済みか
                    if (_keepDictionary.ContainsKey(data))
                    {
                        // 状態が変更されていないので、
                        // 受信した時間を更新して、何もしない
                        _keepDictionary[data].ReceptionTime = DateTime.Now;
                        // An unchanged position only refreshes its time. Because the whole message
                        // is the key, any different axis value counts as a change.
                        return false;
                    }
                }

                // 周期通知されてくるので、制御間隔が来た？
                if(DateTime.Now <=  _joystickNextTime)
                {
                    // A changed position that arrives before the interval ends is dropped without
                    // being stored. Example with an interval of 100 ms: a move passed at t=0 sets
                    // the next time to 100. A different move at t=60 is dropped, while one at
                    // t=130 replaces the held entry and is sent.
                    return false;
                }

                //////////////////////////////////////////
                // 状態が変化しているので、すべて未保持状態にする
                // データを保持する
                //////////////////////////////////////////
                RemoveType(KeyType.Joystick);
                // At most one Joystick entry exists, because the old position is removed before
                // the new one is added.
                Add(data, KeyType.Joystick, DateTime.Now);

                _joystickNextTime = DateTime.Now.AddMilliseconds(this._joystickInterval);
                return true;
            }
        }

        /// <summary>
        /// ジョグ・シャトル状態からの処理 
        /// </summary>
        /// <param name="message">送信文字列</param>
        /// <returns>true:送信する</returns>
        /// <returns>false:送信しない</returns>
        private Boolean KeepJogShuttle(ref String message)
        {
            // 押しボタン処理実行中は、制御中止
            // xyz処理実行中は、制御中止
            if (Count(KeyType.PushSwitch) != 0 || 
                Count(KeyType.Joystick) != 0)
            {
                // Jog and shuttle are both refused while a push button or joystick entry is held.
                // message needs at least four characters: one for the type, one for the jog dial
                // and two for the shuttle.
                return false;
            }

            //ジョグダイヤルデータ
            String jogdialData = message.Substring(1, 1);
            // ジョグダイヤル処理
            String jogdialMessage = KeepJogDial(ref jogdialData);
            
            //シャトルデータ
            //ズーム、フォーカス、絞り送信
            String shuttlingData = message.Substring(2, 2);
            // The jog dial is handled first and may add a JogDial entry, which makes KeepShuttling
            // return empty for the same message. A held Shuttling entry likewise stops the jog
            // dial.
            String shuttlingMessage = KeepShuttling(ref shuttlingData);

            //送信不要?
            message = "C" + jogdialMessage + shuttlingMessage;
            // data is rewritten through ref with only the parts that passed. Example: "C312" with
            // nothing held and both intervals elapsed gives "C3", because the jog entry just added
            // blocks the shuttle part. If nothing passed, the result is "C" and the message is
            // dropped.
            if (message.CompareTo("C") == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ジョグダイヤル状態からの処理 
        /// </summary>
        /// <param name="data">送信文字列</param>
        /// <returns>送信する文字列(送信しないときは空文字列)</returns>
        private String KeepJogDial(ref string data)
        {
            //ニュートラル状態？＝何もしない
            if (data.CompareTo("0") == 0)
            {
                // "0" is neutral and ignored. It does not remove a held JogDial entry, which stays
                // until Remove, RemoveType or Clear takes it out.
                return String.Empty;
            }

            // シャトル処理実行中は、制御中止
            if (Count(KeyType.Shuttling) != 0)
            {
                return String.Empty;
            }

            // ジョグダイヤル処理実行中？つまりニュートラル？以外の動作が来ている
            if (Count(KeyType.JogDial) != 0)
            {
                // 保持しているキーを未保持状態にする
                this.RemoveType(KeyType.JogDial);
            }
            // The previous jog value is replaced, and the new one is stored with the current time
            // even when the interval then holds it back. A non-neutral value therefore always
            // leaves a JogDial entry.
            Add(data, KeyType.JogDial, DateTime.Now);

            // 周期通知されてくるので、制御間隔が来た？
            if (DateTime.Now <= _jogDialNextTime)
            {
                return String.Empty;
            }
            // Example with an interval of 200 ms: "3" sent at t=0 sets the next time to 200. "4"
            // at t=150 is stored but not sent, and "4" at t=250 is sent. With an interval of 0,
            // the gate only holds back messages that arrive while DateTime.Now still reads the
            // same value.
            _jogDialNextTime = DateTime.Now.AddMilliseconds(this._jogdialInterval);
            return data;
        }

        /// <summary>
        /// シャトル状態からの処理 
        /// </summary>
        /// <param name="data">送信文字列</param>
        /// <returns>送信する文字列(送信しないときは空文字列)</returns>
        private String KeepShuttling(ref string data)
        {
            // シャトルホールド対象のときは何もしない
            if (_shuttleHold == ShuttleHoldStatus.On)
            {
                // Shuttle input is ignored while shuttle hold is on or any JogDial entry is held.
                return String.Empty;
            }

            // ジョグダイヤル処理実行中は、制御中止
            if (Count(KeyType.JogDial) != 0)
            {
                return String.Empty;
            }

            //ニュートラル状態？
            if (data.CompareTo("00") == 0)
            {
                // 保持しているキーを未保持状態にする
                if (Count(KeyType.Shuttling) != 0)
                {
                    // "00" clears the held shuttle value and is forwarded once, so the receiver
                    // sees the return to neutral. Further "00" reports are dropped.
                    RemoveType(KeyType.Shuttling);
                    // 前をクリアして、次の制御を受け付ける
                    return data;
                }

                return String.Empty;
            }

            // 保持している状態以外が来た
            Boolean keepFlag = true;
            // Only the first value after neutral is sent at once. A later, different value
            // replaces the held one but is withheld (keepFlag stays true) and left for
            // MakeShuttlingExecutionList. An identical value only refreshes the time.
            if (Count(KeyType.Shuttling) != 0)
            {
                // 保持しているキーが状態が変更されていれば
                // 保持情報はクリアする
                if (_keepDictionary.ContainsKey(data))
                {
                    // 追加情報は間に合っていたので、継続保持する
                    _keepDictionary[data].ReceptionTime = DateTime.Now;

                    // 状態が変更されていないので、何もしない                 
                    return String.Empty;
                }
                else
                {
                    // 状態が変更されたので、クリアしておく
                    RemoveType(KeyType.Shuttling);
                }
            }
            else
            {
                // 保持データがなかったので、送信する
                keepFlag = false;
            }

            // Marks that a new value was stored, which MakeShuttlingExecutionList needs before it
            // will list the entry.
            _shuttlingEffectiveFlag = true;
            Add(data, KeyType.Shuttling, DateTime.Now);

            // 保持データがあったので、送信しない
            if (keepFlag == true)
            {
                // Example: "12" after neutral is sent. "13" next is stored but returns empty, a
                // repeated "13" only refreshes its time, and "00" then sends "00".
                return String.Empty;
            }
            return data;
        }

        /// <summary>
        /// デバック用
        /// 現在の管理テーブルの状態の表示 
        /// </summary>
        public void Display()
        {
            foreach (KeyValuePair<String, status> kvp in _keepDictionary)
            {
            }
        }

        /// <summary>
        /// A class rather than a struct, so the lines that refresh ReceptionTime change the stored
        /// entry through the dictionary indexer. With a value type, that assignment would not
        /// compile.
        /// </summary>
        private class status
        {
            /// <summary>
            /// 送信文字列種類
            /// </summary>
            public KeyType type;

            /// <summary>
            /// 最終受信時刻
            /// </summary>
            public DateTime ReceptionTime;
        }
    }
    #endregion
}
