/*
 * Holds the date step of an event. Initialise copies the event date and sets the allowed window
 * from 240 days before today to today. ValidateDate checks a pick against that window, and
 * UpdateEvent saves the chosen date.
 */
using System;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class EnterEventDateViewModel : EventStepViewModel
	{
		public EnterEventDateViewModel (ApplicationState applicationState, IQueryService queryService) : base(applicationState, queryService)
		{
			_queryService = queryService;
		}

		#region GUI

		public string Title
		{
			get 
			{
				return "Date";
			}
		}

		public DateTime EventDate { get; set; }
		public DateTime MaxDate { get; private set; }
		public DateTime MinDate { get; private set; }

		#endregion

		public void Initialise()
		{
			if(Event != null)
			{
				EventDate = Event.EventDate;
			}
			MinDate = DateTime.Today.AddDays(-240);
			MaxDate = DateTime.Today;
		}
		
		public void UpdateEvent()
		{
			Event.EventDate = EventDate;
			_queryService.UpdateEvent(Event);
		}

		/// <summary>
		/// Both ends are inclusive and come from DateTime.Today, so they are midnight values.
		/// Before Initialise runs, both are DateTime.MinValue and almost every date fails.
		/// </summary>
		public bool ValidateDate(DateTime dateTime)
		{
			if(MaxDate < dateTime || dateTime < MinDate)
			{
				return false;
			}
			return true;
		}

		#region GUI

		public DialogContent InvalidDate
		{
			get 
			{
				return new DialogContent 
				{ 
					Title = "Invalid Date",
					Message = "Date cannot be more than 240 days old or in the future.",
					PositiveButtonText = "Try again"
				}; 
			}
		}

		#endregion
	}
}
