/*
 * Holds the eye, upper-lip and face-rectangle coordinates of one registration, plus two flags that
 * say whether the eye positions are complete. DynamicToPosion fills the object from a dynamic
 * property list. The four eye values are required: a null or empty one sets that coordinate to 0
 * and clears both flags. The lip and face values are optional and fall back to 0 when IsDefined
 * reports them absent. Clear resets every member, and Copy takes every member from another
 * instance.
 */
namespace PersonRegist
{
    /// <summary>
    /// 登録情報　顔位置
    /// </summary>
    public class RegEye
    {
        // 登録有無
        public bool bEyeRegist { get; set; }

        // 登録済み
        public bool bRegistered { get; set; }

        // 右目X座標
        public int rightX { get; set; }

        // 右目Y座標
        public int rightY { get; set; }

        // 左目X座標
        public int leftX { get; set; }

        // 左目Y座標
        public int leftY { get; set; }

        // 口位置X座標
        public int mouseX { get; set; }

        // 口位置Y座標
        public int mouseY { get; set; }

        // 顔位置X
        public int facePosX { get; set; }

        // 顔位置Y
        public int facePosY { get; set; }

        // 顔位置の横幅
        public int facePosW { get; set; }

        // 顔位置の縦幅
        public int facePosH { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegEye()
        {
            // Only the flags are set here; the ten coordinates start at 0 because that is the
            // default for int.
            bEyeRegist = false;
            bRegistered = false;
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear ()
        {
            bEyeRegist = false;
            bRegistered = false;

            rightX = 0;
            rightY = 0;
            leftX = 0;
            leftY = 0;
            mouseX = 0;
            mouseY = 0;

            facePosX = 0;
            facePosY = 0;
            facePosW = 0;
            facePosH = 0;
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="src"></param>
        public void Copy(RegEye src)
        {
            // src must not be null, since each of the twelve members is read from it.
            bEyeRegist = src.bEyeRegist;
            bRegistered = src.bRegistered;
            rightX = src.rightX;
            rightY = src.rightY;
            leftX = src.leftX;
            leftY = src.leftY;
            mouseX = src.mouseX;
            mouseY = src.mouseY;

            facePosX = src.facePosX;
            facePosY = src.facePosY;
            facePosW = src.facePosW;
            facePosH = src.facePosH;
        }

        /// <summary>
        /// プロパティリストの値から位置を設定する
        /// </summary>
        /// <param name="dy">プロパティリスト</param>
        public void DynamicToPosion(dynamic dy)
        {
            // Starts true so that any null or empty eye value below can clear it. For example,
            // right_x "100" and right_y "" give rightX 100, rightY 0 and a false flag.
            bRegistered = true;

            // 右目X座標
            string val = dy.right_x;
            if (string.IsNullOrEmpty(val))
            {
                rightX = 0;
                bRegistered = false;
            }
            else
            {
                // int.Parse throws on text that is not an integer, such as "12a", so a present but
                // malformed eye value aborts the whole call.
                rightX = int.Parse(val);
            }

            // 右目Y座標
            val = dy.right_y;
            if (string.IsNullOrEmpty(val))
            {
                rightY = 0;
                bRegistered = false;
            }
            else
            {
                rightY = int.Parse(val);
            }

            // 左目X座標
            val = dy.left_x;
            if (string.IsNullOrEmpty(val))
            {
                leftX = 0;
                bRegistered = false;
            }
            else
            {
                leftX = int.Parse(val);
            }
            // 左目Y座標
            val = dy.left_y;
            if (string.IsNullOrEmpty(val))
            {
                leftY = 0;
                bRegistered = false;
            }
            else
            {
                leftY = int.Parse(val);
            }

            // 口位置X座標
            if (dy.IsDefined("center_upper_lip_x_position"))
            {
                val = dy.center_upper_lip_x_position;
                int num;
                // TryParse leaves num at 0 when parsing fails, so a malformed lip value gives 0
                // instead of throwing, unlike the eye and face values.
                int.TryParse(val, out num);
                mouseX = num;
            }
            else
            {
                mouseX = 0;
            }
            // 口位置Y座標
            if (dy.IsDefined("center_upper_lip_y_position"))
            {
                val = dy.center_upper_lip_y_position;
                int num;
                int.TryParse(val, out num);
                mouseY = num;
            }
            else
            {
                mouseY = 0;
            }
            // 顔位置X
            if (dy.IsDefined("face_x"))
            {
                val = dy.face_x;
                // The face values use int.Parse, so a face_x that is defined but empty or
                // non-numeric throws.
                facePosX = int.Parse(val);
            }
            else
            {
                facePosX = 0;
            }
            // 顔位置Y
            if (dy.IsDefined("face_y"))
            {
                val = dy.face_y;
                facePosY = int.Parse(val);
            }
            else
            {
                facePosY = 0;
            }
            // 顔位置の横幅
            if (dy.IsDefined("face_w"))
            {
                val = dy.face_w;
                facePosW = int.Parse(val);
            }
            else
            {
                facePosW = 0;
            }
            // 顔位置の縦幅
            if (dy.IsDefined("face_h"))
            {
                val = dy.face_h;
                facePosH = int.Parse(val);
            }
            else
            {
                facePosH = 0;
            }

            // Both flags end up equal, and they depend only on the four eye values; the lip and
            // face values never affect them.
            bEyeRegist = bRegistered;
        }
    }
}
