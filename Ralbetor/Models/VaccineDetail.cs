/*
 * Describes one vaccine as fifteen string fields: name, protected disease, description, type,
 * presentation, storage, schedule, route, recommended ages, efficacy, indications,
 * contraindications, adverse events, special considerations and a Pagina value.
 */
namespace Ralbetor.Models
{
    public class VaccineDetail
    {
        public string Nombre { get; set; }
        public string EnfermedadProtegida { get; set; }
        public string Descripcion { get; set; }
        public string Tipo { get; set; }
        public string Presentacion { get; set; }
        public string Conservacion { get; set; }
        public string Esquema { get; set; }
        public string Via { get; set; }
        public string EdadesRecomendadas { get; set; }
        public string Eficacia { get; set; }
        public string Indicaciones { get; set; }
        public string Contraindicaciones { get; set; }
        public string EventosAdversos { get; set; }
        public string ConsideracionesEspeciales { get; set; }
        public string Pagina { get; set; }
    }
}
