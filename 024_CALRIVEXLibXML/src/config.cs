/*
 * Holds one configuration entry as three strings: key, value and index.
 */
namespace CALRIVEX.Lib.XML
{
    public class config
    {
        public string key { get; set; }
        public string value { get; set; }
        public string index { get; set; }
    }
}
