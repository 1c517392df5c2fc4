/*
 * Holds one prescription drug entry, from name, group and key through route, pregnancy risk,
 * adverse effects, precautions and interactions; every property is a nullable string, so any
 * section may be missing.
 */
namespace Ralbetor.Models
{
    public class PrescripcionDetailles
    {
        public string? Name { get; set; }
        public string? Group { get; set; }
        public string? Clave { get; set; }
        public string? Descripcion { get; set; }
        public string? Indicaciones { get; set; }
        public string? ViaDeAdministracion { get; set; }
        public string? Generalidades { get; set; }
        public string? RiesgoEnElEmbarazo { get; set; }
        public string? EfectosAdversos { get; set; }
        public string? ContraindicacionesYPrecauciones { get; set; }
        public string? Interacciones { get; set; }
    }
}
