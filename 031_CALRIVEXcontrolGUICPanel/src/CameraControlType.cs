namespace CALRIVEX.control.GUI.CPanel
{
    /// <summary>
    /// 攝影機設定命令 內部,所用主要檢查命令
    /// </summary>
    enum CameraControlType
    {
        NON = 0,   //無,初始化
        AutoPan = 1, //自動全景, 
        AutoSort = 2, //自動分類
        AutoSequence = 3, // 自動雲台巡線
        Patrol =4,  // 自動巡線功能
        PatrolLearn = 5  // 學習巡線功能
        
    }
}
