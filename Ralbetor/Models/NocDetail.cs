/*
 * Data holder for one outcome record; every field is a plain string, with indicators split over
 * two properties and two separate scale fields, all named in lower case.
 */
namespace Ralbetor.Models
{
    public class NocDetail
    {
        public string code { get; set; }
        public string edition { get; set; }
        public string resultado { get; set; }
        public string definicion { get; set; }
        public string dominio { get; set; }
        public string clase { get; set; }
        public string especialidad { get; set; }
        public string indicadores { get; set; }
        public string indicadores2 { get; set; }
        public string escala1 { get; set; }
        public string escala2 { get; set; }
    }
}
