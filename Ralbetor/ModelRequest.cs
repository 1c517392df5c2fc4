/*
 * Request body whose Newtonsoft names match the property names; required members must still be set
 * in every initializer despite their defaults.
 */
using Newtonsoft.Json;




using System.Text.Json;

using System.Text.Json.Serialization;

using Microsoft.Maui.Storage;



namespace Ralbetor;



public class ModelRequest

{

    [JsonProperty("Current")]

    public required string Current { get; set; } = "1";

    [JsonProperty("Rowcount")]

    public required string Rowcount { get; set; } = "800";

    [JsonProperty("SearchWord")]

    public required string SearchWord {get;set;}



}
