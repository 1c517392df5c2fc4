/*
 * Holds a code, name and link for one entry, all strings.
 */
namespace Ralbetor.Models
{
    public class NomDetail
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public string Link { get; set; }
    }
}
