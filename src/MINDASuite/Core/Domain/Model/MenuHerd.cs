namespace DORVIREN.MINDASuite.Core.Domain.Model
{
	/// <summary>
	/// A herd as listed in the menu; a herd no longer served but with unsent events is disabled.
	/// </summary>
	public class MenuHerd
	{
		public string Name { get; set; }

		public string CustomerName { get; set; }

		public string AnimalGroupBPNumber { get; set; }

		public bool IsEnabled { get; set; }

		public int UnsentEventsCount { get; set; }

		public string DisplayName
		{
			get
			{
				return Name + " " + CustomerName;
			}
		}
	}
}
