/*
 * Shows one recorded event as a row in the recent-events list, turning its type, bull, semen batch
 * and cows into display strings. HomeViewModel fills it through the Event setter, and Initialise
 * instead loads the event by id from the query service. Every getter except ShowHeader and Cows
 * reads the event, so one of those two must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class RecentAnimalEventBatchViewModel
	{
		private readonly IQueryService _queryService;
		private AnimalEvent _event;

		public RecentAnimalEventBatchViewModel(IQueryService queryService)
		{
			Cows = new List<AssociatedCow>();
			_queryService = queryService;
		}

		public string EventDateDisplay
		{
			get
			{
				return _event.EventDate.GetDateTheWayEliLikesIt();
			}
		}

		public List<AssociatedCow> Cows { get; set; }

		public AnimalEvent Event
		{
			get
			{
				return _event;
			}
			set
			{
				_event = value;
				// Cows then refers to the event's own list, not a copy, and assigning null throws
				// here.
				Cows = _event.AssociatedCows;
			}
		}

		public void Initialise(Guid eventId)
		{
			Event = _queryService.GetEvent(eventId);
			Cows = Event.AssociatedCows;
		}

		public bool ShowHeader { get; set; }

		/// <summary>
		/// Example: one cow gives "Cow " followed by its display ID, zero cows give "0 Cows", and
		/// three give "3 Cows".
		/// </summary>
		public string CowSummary
		{
			get
			{
				if (Cows.Count == 1)
				{
					return string.Format("Cow {0}", Cows.First().AnimalDisplayID);
				}
				return string.Format("{0} Cows", Cows.Count);
			}
		}

		public string EventTypeDisplay
		{
			get
			{
				if (Event.EventType.HasValue)
				{
					return Event.EventType.Description();
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Only the two mating types show a bull. DIY uses the bull code, natural mating uses the
		/// display ID or "No bull recorded", and every other type gives an empty string.
		/// </summary>
		public string BullDisplay
		{
			get
			{
				var bull = "Bull {0}";

				switch (Event.EventType)
				{
					case EventType.DIYMating:
						return string.Format(bull, Event.BullCode);
					case EventType.NaturalMating:
						if (string.IsNullOrEmpty(Event.BullDisplayId))
						{
							return "No bull recorded";
						}
						return string.Format(bull, Event.BullDisplayId);
				}
				return string.Empty;
			}
		}

		public string Detail
		{
			get
			{
				if (Event.EventType == EventType.DIYMating)
				{
					if (string.IsNullOrEmpty(Event.SemenBatchCode))
					{
						return "No batch recorded";
					}
					return Event.SemenBatchCode;
				}
				return string.Empty;
			}
		}
	}
}
