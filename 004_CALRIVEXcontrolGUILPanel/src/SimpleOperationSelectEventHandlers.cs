using System;
using System.Windows;

namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// 《単画面》カメラ選択のイベントハンドラ
    /// 
	/// Back:
	/// (subwindow.hide or Kill) when onMonitorSelect
    /// (subwindow.hide) when onCameraSelect
    /// 
	/// Fore:
	/// (subwindow.show and SecondMonitor's moved + subwindow.load with cam) when onMonitorSelect
    /// (subwindow.show and SecondMonitor's moved + subwindow.load with cam) when onCameraSelect
	/// </summary>
	/// <param name="sender">Unit's Object</param>
	/// <param name="CameraLID">Selected CameraLogicalID on 左パネルのツリーよりカメラ操作対象を表す カメラ情報の《カメラ論理ID》</param>
	public delegate void SimpleOperationCameraSelectEventHandler(object sender, int CameraLID);
	/// <summary>
    /// 《単画面》モニター選択のイベントハンドラ
    /// 
    /// Back:
    /// (subwindow.show and SecondMonitor's move + subwindow.load without cam)
    /// 
	/// Fore:
	/// (subwindow.hide) when onMonitorSelect (when onCameraSelect then no subwindow operation?)
	/// </summary>
	/// <param name="sender">Unit's Object</param>
	/// <param name="MonitorLID">Selected MonitorLogicalID on 左パネルのツリーよりモニタ名クリックによりモニター操作対象を表す モニター情報の《モニター論理ID》</param>
	public delegate void SimpleOperationMointorSelectEventHandler(object sender, int MonitorLID);
}
