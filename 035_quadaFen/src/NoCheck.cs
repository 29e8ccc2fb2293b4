/*
 * Always passes the ILicCheck check without reading anything.
 */
namespace quadaFen
{
    public class NoCheck : ILicCheck
    {
        #region ILicCheck メンバ
        public bool check()
        {
            return true;
        }
        #endregion
    }
}
