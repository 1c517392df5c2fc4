/*
 * Three-string record holding the nandanic, codenic and textnic values as given.
 */
namespace Ralbetor.Models
{
    public class NicItem
    {
        public string nandanic { get; set; }
        public string codenic { get; set; }
        public string textnic { get; set; }
    }
}
