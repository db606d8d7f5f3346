/*
 * Stores one cow attached to an animal event. AnimalEventID links the row to its event, and a Guid
 * primary key gives each link its own row.
 */
using System;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDASuite.Core.Utilities;
using DORVIREN.MINDASuite.Core.Services;
using SQLite;
using Newtonsoft.Json;

namespace DORVIREN.MINDAMating.Core.Domain.Model
{
	public class AssociatedCow
	{
		[PrimaryKey]
		public Guid Id { get; set; } 
		public Guid AnimalEventID { get; set; }
		public int AnimalKey { get; set; } 
		public string AnimalDisplayID { get; set; }
		/// <summary>
		/// The three warning strings are stored as separate text columns.
		/// </summary>
		public string Warnings { get; set; } 
		public string ShortReturnWarning { get; set; }
		public string ContractWarning { get; set; } 
		public EventStatus Status { get; set; }
	}
}
