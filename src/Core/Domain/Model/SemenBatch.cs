/*
 * Stores a semen batch by batch code, with its bull code, expiry date and last use time.
 */
using System;
using SQLite;

namespace DORVIREN.MINDAMating.Core.Domain.Model
{
	public class SemenBatch
	{
		[PrimaryKey]
		public string BatchCode { get; set; }
		
		public int BullCode { get; set; }
		
		public DateTime ExpiryDate { get; set; }
		
		public DateTime LastUsed { get; set; }
	}
}
