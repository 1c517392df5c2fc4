/*
 * Plain data holder for a medication's search text, name, dose, indications and contraindications,
 * all strings.
 */
namespace Ralbetor.Models
{
    public class MedicamentoDetail
    {
        public string Search { get; set; }
        public string Name { get; set; }
        public string Dosis { get; set; }
        public string Indications { get; set; }
        public string Contraindications { get; set; }
    }
}
