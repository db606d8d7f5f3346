/*
 * Holds fixed strings for logging, client identification, a saved-state key and input validation
 * patterns.
 */
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Utilities;


using DORVIREN.MINDASuite.Core.Domain;
using SQLite;

namespace DORVIREN.MINDAMating.Core.Domain
{
	public static class MatingAppConstants
	{
		public static readonly string TAG = "MATING";
		
		public static readonly string ClientId = "MatingMobileApp";
		public static readonly string ClientSecret = "YOUR_CLIENT_SECRET";
		
		public static readonly string CURRENT_EVENT_ID = "CurrentEventId";
		
		/// <summary>
		/// Liquid batch: one character in the A-z range, then 3 or 4 digits, such as "A123" or
		/// "A1234".
		/// </summary>
		public static readonly string LiquidBatchFormat = "^[A-z]\\d{3,4}$";
		/// <summary>
		/// Frozen batch: two such characters, then exactly 3 digits, such as "AB123".
		/// </summary>
		public static readonly string FrozenBatchFormat = @"^[A-z]{2}\d{3}$";
		/// <summary>
		/// Bull code: exactly six digits, such as "123456".
		/// </summary>
		public static readonly string DORVIRENBullCodeFormat = @"^\d{6}$";
		
		public static readonly string TRACKER_ID = "YOUR_TRACKER_ID";
	}
}
