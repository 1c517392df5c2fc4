/*
 * Three-string record pairing a nanda value with a code and text.
 */
namespace Ralbetor.Models
{
    public class NocItem
    {
        public string nanda { get; set; }
        public string code { get; set; }
        public string text { get; set; }
    }
}
