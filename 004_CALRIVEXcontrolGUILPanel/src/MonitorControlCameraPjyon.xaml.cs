using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.XML.DB;
using CALRIVEX.Lib.XML.DB.DataModel;
using CALRIVEX.Lib.XML.DB.DataModel.CommonType;

namespace CALRIVEX.control.GUI.LPanel
{
}
