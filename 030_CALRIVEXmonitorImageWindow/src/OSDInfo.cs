/*
 * Plain holder that pairs a text string with a vertical position.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    class OSDInfo
    {
        public int yPos { get; set; }
        public string text { get; set; }
    }
}
