using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.LPanel
{
}
