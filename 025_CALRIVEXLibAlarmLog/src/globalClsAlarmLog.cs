using CALRIVEX.Lib.XML;
using System.Collections;

namespace CALRIVEX.Lib.AlarmLog
{
    public class globalClsAlarmLog
    {
        public string mainipaddr;       // ALM Server address
        public string subipaddr;        // ALM REDUNDANCY Server address
        public ArrayList almid;
        public int unit_id;             // unit id
        public ResultDat data_alm;
    }
}
