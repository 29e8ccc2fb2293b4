/*
 * The start check that App runs before the main window: ASC970Check passes only where the
 * companion product is installed.
 */
namespace quadaFen
{
    public interface ILicCheck
    {
        /// <summary>true: 起動可</summary>
        bool check();
    }
}
