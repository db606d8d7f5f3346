using SQLite;

namespace DORVIREN.MINDASuite.Core.Domain.Model
{
	/// <summary>
	/// A herd the user may see; SQLite table keyed by AnimalGroupBPNumber.
	/// </summary>
	public class Herd
	{
		[PrimaryKey]
		public string AnimalGroupBPNumber { get; set; }

		/// <summary>
		/// The participant code, the prefix of the herd's birth IDs.
		/// </summary>
		public string Name { get; set; }

		public string CustomerName { get; set; }

		/// <summary>
		/// Events received by the web service but not yet approved; null when none.
		/// </summary>
		public int? EventsInHoldingPen { get; set; }
	}
}
