/*
 * Stores a bull by birth ID together with the time it was last used.
 */
using System;
using SQLite;

namespace DORVIREN.MINDAMating.Core.Domain.Model
{
	public class Bull
	{
		[PrimaryKey]
		public string BirthID { get; set; }
		public DateTime LastUsed { get; set; }
	}
}
