/*
 * Plain data holder for three nullable strings with lowercase property names.
 */
namespace Ralbetor
{
	public class ItemJson
	{
		public string? name { get; set; }
		public string? rr { get; set; }
		public string? er { get; set; }
	}
}
