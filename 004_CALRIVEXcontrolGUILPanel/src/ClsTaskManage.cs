/*
 * Holds a settable Task next to a CancellationTokenSource that each instance creates once and
 * exposes only through a getter.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CALRIVEX.control.GUI.LPanel
{
    public class ClsTaskManage
    {
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public Task t { get; set; }
        public CancellationTokenSource cts
        {
            get { return _cts; }
        }
    }
}
