/*
 * Presents a finished heat or mating event for review and commits it. The read-only properties
 * turn the current Event from the base step view model into display strings, and show prompts
 * where the batch or bull is missing. CompleteEvent either saves the event or merges its cows into
 * a matching stored event, then records the semen batch, the bull's use and analytics. CloneEvent
 * starts a new event with the current one's details but no cows, and makes it the current Event.
 */
using System;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class AnimalEventSummaryViewModel : EventStepViewModel
	{
		private IAnalyticsService _analyticsService;
		/// <summary>
		/// Supplies the user ID and herd number sent with each analytics event.
		/// </summary>
		MindaApplicationSettings _settings;

		public AnimalEventSummaryViewModel (ApplicationState applicationState, IQueryService queryService, IAnalyticsService analyticsService, MindaApplicationSettings settings) : base(applicationState, queryService)
		{
			_analyticsService = analyticsService;
			_settings = settings;
		}

		#region GUI

		public string Title 
		{
			get 
			{
				return "Summary";
			}
		}

		public string DateLabel
		{
			get 
			{
				return "Date";
			}
		}

		public string CowLabel
		{
			get 
			{
				return "Cow";
			}
		}

		public string ProductLabel
		{
			get 
			{
				return "Product";
			}
		}

		public string BatchNumberLabel
		{
			get 
			{
				return "Batch";
			}
		}

		public string BullCodeLabel
		{
			get 
			{
				return "Bull";
			}
		}

		public string BullBirthIdLabel
		{
			get 
			{
				return "Bull";
			}
		}

		public string EventDate
		{
			get 
			{
				return Event.EventDate.GetDateTheWayEliLikesIt();
			}
		}

		/// <summary>
		/// One cow shows its display ID. Any other count, zero included, shows the number: three
		/// cows give "3 Cows" and none gives "0 Cows".
		/// </summary>
		public string CowDisplay
		{
			get 
			{
				if(Event.AssociatedCows.Count == 1)
				{
					return String.Format("Cow {0}", Event.AssociatedCows[0].AnimalDisplayID);
				}
				return String.Format("{0} Cows", Event.AssociatedCows.Count);
			}
		}

		public string ProductDisplay
		{
			get 
			{
				if(Event.Product != null)
				{
					return EnumUtil.Description(Event.Product.Value);
				}
				return string.Empty;
			}
		}

		public string SemenBatchDisplay
		{
			get 
			{
				if(String.IsNullOrEmpty(Event.SemenBatchCode))
				{
					return "Tap to record batch";
				}
				return Event.SemenBatchCode;
			}
		}

		public string BullCodeDisplay
		{
			get 
			{
				if(Event.BullCode != null)
				{
					return Event.BullCode.Value.ToString();
				}
				return String.Empty;
			}
		}

		public string BullBirthIdDisplay
		{
			get 
			{
				if(String.IsNullOrEmpty(Event.BullDisplayId))
				{
					return "Tap to record bull";
				}
				return Event.BullDisplayId;
			}
		}

		/// <summary>
		/// Cows warned "Mated" or "Heat" count as short returns, and the contract check then picks
		/// between the combined message and the short-return message. For example, a Heat event
		/// with one cow warned "Heat" and another warned "contract" gives "Heat contains short
		/// return &amp; contract cows". Any event type other than Heat is labelled Mating.
		/// </summary>
		public string Warnings
		{
			get 
			{
				if(Event.AssociatedCows.Any(x=>x.Warnings.Contains("Mated")) ||
					Event.AssociatedCows.Any(x=>x.Warnings.Contains("Heat")))
				{
					if(Event.AssociatedCows.Any(x=>x.Warnings.Contains("contract")))
					{
						return (Event.EventType == EventType.Heat ? "Heat" : "Mating") + " contains short return & contract cows";	
					}
					return (Event.EventType == EventType.Heat ? "Heat" : "Mating") + " contains short return cows";
				}
				if(Event.AssociatedCows.Any(x=>x.Warnings.Contains("contract")))
				{
					return (Event.EventType == EventType.Heat ? "Heat" : "Mating") + " contains contract cows";
				}
				return String.Empty;
			}
		}

		#endregion

		/// <summary>
		/// An event with no cows is deleted and nothing else runs, analytics included. Otherwise
		/// the stored-event lookup and the merge work on the Event as the earlier steps left it.
		/// </summary>
		public void CompleteEvent()
		{
			if(Event.AssociatedCows.Count == 0)
			{
				_queryService.DeleteEvent(Event);
				return;
			}
	
			var existingEvent = _queryService.GetExistingEvent(Event);
			Event.Status = EventStatus.Complete;
			
			if(existingEvent == null)
			{
				_queryService.UpdateEvent(Event);
			}
			else
			{
				// A matching stored event was found. Cows not already on it, compared by
				// AnimalKey, are re-pointed to its Id and saved, and duplicates go with this event
				// when it is deleted. The stored event is re-stamped and saved only when it gained
				// at least one cow.
				bool atLeastOneNewCow = false;
				Event.AssociatedCows.ForEach(x=>
				{
					if(!existingEvent.AssociatedCows.Any(y=>y.AnimalKey == x.AnimalKey))
					{
						x.AnimalEventID = existingEvent.Id;
						_queryService.UpdateAssociatedCow(x);
						atLeastOneNewCow = true;
					}
				});

				_queryService.DeleteEvent(Event);

                if (atLeastOneNewCow)
                {
                    existingEvent.CreatedDate = DateTime.Now;
                    existingEvent.Status = EventStatus.Complete;
                    _queryService.UpdateEvent(existingEvent);
                }
			}

            //if the event has a batch code/bull code
			if(Event.EventType == default(EventType) && !String.IsNullOrEmpty(Event.SemenBatchCode) && Event.BullCode != null)
            {
                // Runs only for events whose type is the enum's default value and that have both a
                // batch code and a bull code. It stores the pair among the semen batches that the
                // bull code step offers as favourites.
                _queryService.UpdateSemenBatch(new SemenBatch { BatchCode = Event.SemenBatchCode, BullCode = Event.BullCode.Value } );
            }

			if(Event.EventType == EventType.NaturalMating && Event.BullAnimalKey != null)
			{
				_queryService.TrackAnimalUse(Event.BullAnimalKey.Value);
			}

			_analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, 
	            "submitted_event_animal_count", Event.AssociatedCows.Count.ToString());
		}

		/// <summary>
		/// The clone gets the date, product, bull and herd details, a fresh Id, a creation time of
		/// now and an empty cow list. It is saved first and then becomes the current Event, so
		/// later steps edit the clone rather than the original.
		/// </summary>
		public void CloneEvent()
		{
			var clone = new AnimalEvent();
			clone.Id = Guid.NewGuid();
			clone.IsClone = true;
			clone.EventTypeId = Event.EventTypeId;
			clone.CreatedDate = DateTime.Now; 
			clone.EventDate = Event.EventDate;
			clone.ProductId = Event.ProductId;
			clone.BullCode = Event.BullCode;
			clone.SemenBatchCode = Event.SemenBatchCode;
			clone.AnimalGroupBPNumber = Event.AnimalGroupBPNumber;
			clone.HerdName = Event.HerdName;
			clone.HerdCustomerName = Event.HerdCustomerName;
			clone.BullDisplayId = Event.BullDisplayId;
			clone.BullAnimalKey = Event.BullAnimalKey;
			clone.AssociatedCows = new System.Collections.Generic.List<AssociatedCow>();

            _queryService.UpdateEvent(clone);

			Event = clone;
		}

		/// <summary>
		/// Reports only which summary field the user chose to edit; the event itself is not
		/// changed.
		/// </summary>
		public void TrackSummaryEdit(string fieldEdited)
		{
			_analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, 
	            "summary_edit", fieldEdited);
		}

		#region GUI

		public string DeleteLabel
		{
			get 
			{
				return Event.EventType == EventType.Heat ? "Delete This Heat" : "Delete This Mating";
			}
		}

		public DialogContent DeleteConfirmationDialog 
		{ 
			get
			{
				return new DialogContent 
				{ 
					Title = "Delete " + (Event.EventType == EventType.Heat ? "Heat" : "Mating"),
					Message = string.Format("Are you sure you want to delete this {0}?", (Event.EventType == EventType.Heat ? "heat" : "mating")),
					PositiveButtonText = "Delete",
					NegativeButtonText = "Cancel"
				}; 
			}
		}

		#endregion
	}
}
