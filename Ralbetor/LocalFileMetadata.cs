/*
 * Pairs a possibly null file name with its update time.
 */
using System;
namespace Ralbetor
{
	public class LocalFileMetadata
	{
		public string? Filename { get; set; }
		/// <summary>
		/// Stays DateTime.MinValue until assigned.
		/// </summary>
		public DateTime LastUpdated { get; set; }
	}
}
