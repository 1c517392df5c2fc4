/*
 * Holds one diagnosis record whose lower-case property names are used as the JSON keys, since none
 * carries a JsonProperty attribute; IsFavorite sits beside the text fields as a boolean flag.
 */
using Newtonsoft.Json;

namespace Ralbetor.Models
{
    public class Diagnostic
    {
        public string dominio { get; set; }
        public string clase { get; set; }
        public string code { get; set; }
        public string diagnostic { get; set; }
        public string edition { get; set; }
        public string mesh { get; set; }
        public string enfoque { get; set; }
        public string definition { get; set; }
        public string features { get; set; }
        public string poblation { get; set; }
        public string conditions { get; set; }
        public string factors { get; set; }

        public bool IsFavorite { get; set; }
    }
}
