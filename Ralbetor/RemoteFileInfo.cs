/*
 * Pairs a possibly null file name with its modification time.
 */
using System;
namespace Ralbetor
{
	public class RemoteFileInfo
	{
		public string? Filename { get; set; }
		/// <summary>
		/// Stays DateTime.MinValue until assigned.
		/// </summary>
		public DateTime LastModified { get; set; }
	}
}
