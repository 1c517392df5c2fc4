/*
 * Holds one drug entry; each JsonProperty attribute maps a Spanish JSON key, including the
 * accented "presentación", onto a PascalCase property when Newtonsoft.Json reads or writes it.
 */
using Newtonsoft.Json;

namespace Ralbetor.Models
{
    public class FarmacoDetail
    {
        [JsonProperty("nombre")]
        public string Nombre { get; set; }

        [JsonProperty("presentación")]
        public string Presentacion { get; set; }

        [JsonProperty("indicaciones")]
        public string Indicaciones { get; set; }

        [JsonProperty("dosis")]
        public string Dosis { get; set; }

        [JsonProperty("contraindicaciones")]
        public string Contraindicaciones { get; set; }

        [JsonProperty("efectos_secundarios")]
        public string EfectosSecundarios { get; set; }
    }
}
