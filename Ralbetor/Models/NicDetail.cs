/*
 * Data holder for one intervention record, with lower-case names and every field, activities
 * included, kept as one string.
 */
namespace Ralbetor.Models
{
    public class NicDetail
    {
        public string code { get; set; }
        public string edition { get; set; }
        public string intervention { get; set; }
        public string definicion { get; set; }
        public string especialidad { get; set; }
        public string actividades { get; set; }
    }
}
