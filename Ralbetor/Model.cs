/*
 * Plain data shape: a list of Data records, a total count and a message held as strings, and a
 * selected index.
 */
using System.Collections.Generic;



using System.Text.Json;

using System.Text.Json.Serialization;


using Microsoft.Maui.Storage;



namespace Ralbetor;



public class Model

{

    public List<Data> Data { get; set; }

    public required string Total_Registers {get;set;}

    public required string Message {get;set;}

    public int Selected { get; set; }

}
