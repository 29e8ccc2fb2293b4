/*
 * Passes only when RegAccessASM finds the companion product's uninstall entry, without logging.
 */
namespace quadaFen
{
    public class ASC970Check : ILicCheck
    {
        #region ILicCheck メンバ
        public bool check()
        {
            RegAccessASM regAccssASM = new RegAccessASM();
            return regAccssASM.OpenASMKey;
        }
        #endregion
    }
}
