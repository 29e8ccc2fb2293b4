/*
 * Carries one person's registration or attribute update for the face server: text attributes and
 * codes as strings, the registered picture and a list of face entries. All fields except the
 * image's backing field are public and are set directly. RegFaces entries go into faces, each with
 * its own image, image id and a RegEye position object that starts non-null.
 */
using System.Collections;
using System.Windows.Media.Imaging;

namespace PersonRegist
{
    /// <summary>
    /// 顔画像登録・登録属性更新I/Fの登録情報（1人分）
    /// </summary>
    public class RegImageCond
    {
        /// <summary>照合情報ID</summary>
        public string rtAlearmMatchingInfoId;
        /// <summary>姓</summary>
        public string lastName;
        /// <summary>名</summary>
        public string firstName;
        /// <summary>年齢</summary>
        public string age;
        /// <summary>性別 0:男 1:女 -1:不明(更新しない)</summary>
        public string sex;
        /// <summary>備考</summary>
        public string remarks;
        /// <summary>登録状態 1:登録 3:削除</summary>
        public string registrationStatus;
        /// <summary>照合要否 0:する 1:しない</summary>
        public string matchingStatus;
        /// <summary>感度</summary>
        public string sensitivity;
        /// <summary>カテゴリ番号</summary>
        public string category;
        /// <summary>照合リストID（更新する人物の照合情報ID、新規は空）</summary>
        public string matching_list_id;
        /// <summary>表示フラグ</summary>
        public string display_status;
        /// <summary>登録画像（型をobjectで保持し、WPFの無い環境でもこのクラスを読めるようにする）</summary>
        public BitmapImage registeredImgBinary
        {
            // A null field reads as null, and the setter only stores BitmapImage values, so the
            // cast always matches.
            get { return (BitmapImage)registeredImg; }
            set { registeredImg = value; }
        }
        private object registeredImg;
        /// <summary>顔情報（RegFaces）</summary>
        public ArrayList faces = new ArrayList();
    }

    /// <summary>
    /// 登録情報の顔画像1枚分
    /// </summary>
    public class RegFaces
    {
        /// <summary>照合情報ID</summary>
        public string rtAlarmMatchingInfoId;
        /// <summary>画像ID</summary>
        public string imgId;
        /// <summary>顔画像（null:画像は更新しない）</summary>
        public BitmapImage imgBinary;
        /// <summary>目・口・顔の位置</summary>
        public RegEye eye = new RegEye();
    }
}
