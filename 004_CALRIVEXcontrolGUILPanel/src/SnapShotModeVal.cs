namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// 利用コンポーネント側でのスナップショットモードの値範囲定義。
	/// </summary>
	public enum SnapShotModeVal : int
	{
		/// <summary>
		/// カメラデフォルト解像度
		/// </summary>
		Original = 0,

		/// <summary>
		/// 最大解像度
		/// </summary>
		FullWorked = 1,

		/// <summary>
		/// 2分の1解像度
		/// </summary>
		Mode2,

		/// <summary>
		/// 3分の1解像度
		/// </summary>
		Mode3,

		/// <summary>
		/// 4分の1解像度
		/// </summary>
		Mode4,

		/// <summary>
		/// 5分の1解像度
		/// </summary>
		Mode5,

		/// <summary>
		/// 6分の1解像度
		/// </summary>
		Mode6,

		/// <summary>
		/// 7分の1解像度
		/// </summary>
		Mode7,

		/// <summary>
		/// 8分の1解像度
		/// </summary>
		Mode8
	}
}
