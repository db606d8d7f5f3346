/*
 * Stores one animal as a SQLite row keyed by AnimalKey. The nullable fields may be empty when no
 * value exists yet.
 */
using System;
using SQLite;
using DORVIREN.MINDAMating.Core.Domain;

namespace DORVIREN.MINDAMating.Core.Domain.Model
{
	public class Animal
	{
		[PrimaryKey]
		public int AnimalKey { get; set; }
		public string AnimalGroupBPNumber { get; set; }
		public string BirthId { get; set; }
		public int? ManagementNumber { get; set; }
		public bool IsMale { get; set; }
		public DateTime? DateOfBirth { get; set; } 
		public DateTime? LastMatingDate { get; set; } 
		public DateTime? LastHeatDate { get; set; } 
		
		public DateTime? LastUsed { get; set; }
		
		public bool HasContractMating { get; set; }
	}
}
