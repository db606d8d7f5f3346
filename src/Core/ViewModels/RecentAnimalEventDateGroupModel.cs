/*
 * Holds the event batches that share one calendar day; HomeViewModel sets EventDate to that day
 * with no time and appends batches to the list the constructor creates.
 */
using System;
using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class RecentAnimalEventDateGroupModel
	{
		public DateTime EventDate { get; set; }

		public string EventDateDisplay
		{
			get
			{
				return EventDate.GetDateTheWayEliLikesIt();
			} 
		}

		public List<RecentAnimalEventBatchViewModel> Batches { get; set; }

		public RecentAnimalEventDateGroupModel()
		{
			Batches = new List<RecentAnimalEventBatchViewModel>();
		}
	}
}
