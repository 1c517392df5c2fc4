/*
 * Nests a care plan under one condition name: a Nanda diagnosis, a Noc outcome and a Nic block of
 * interventions. The nullable annotations mark which members may be absent; most strings in Noc
 * and Intervencion carry none and are treated as non-null under nullable checking.
 */
namespace Ralbetor.Models
{
    public class PlaceDetail
    {
        public string? Enfermedad { get; set; }
        public Nanda? Nanda { get; set; }
        public Noc? Noc { get; set; }
        public Nic? Nic { get; set; }
    }

    public class Nanda
    {
        public string? Dominio { get; set; }
        public string? Clase { get; set; }
        public string? Diagnostico { get; set; }
        public string? Codigo { get; set; }
        public string? Definicion { get; set; }
        public string? FactoresRelacionados { get; set; }
        public string? CaracteristicasDefinitorias { get; set; }
    }

    public class Noc
    {
        public string Etiqueta { get; set; }
        public string Codigo { get; set; }
        public string Definicion { get; set; }
        public string Dominio { get; set; }
        public string Clase { get; set; }
        public string Indicadores { get; set; }
        public string EscalaDeMedicion { get; set; }
    }

    public class Nic
    {
        /// <summary>
        /// Two fixed slots rather than a list, so a plan holds at most two interventions, and
        /// either may be null.
        /// </summary>
        public Intervencion? Intervencion1 { get; set; }
        public Intervencion? Intervencion2 { get; set; }
    }

    public class Intervencion
    {
        public string? Etiqueta { get; set; }
        public string Codigo { get; set; }
        public string Actividades { get; set; }
    }
}
