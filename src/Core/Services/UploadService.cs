using System;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.WebService;
using DORVIREN.MINDAMating.Core.WebService.DTO;

namespace DORVIREN.MINDAMating.Core.Services
{
	/// <summary>
	/// Uploads the complete events' unsent cows, each with the DTO of its event's type.
	/// </summary>
	public class UploadService : PeriodicService
	{
		private readonly IMindaMatingAPIService _apiService;
		private readonly IQueryService _queryService;

		public event Action<AnimalEvent> UploadStart;
		/// <summary>
		/// Raised when all of the event's cows are uploaded.
		/// </summary>
		public event Action<AnimalEvent> UploadSuccess;
		public event Action<AnimalEvent, string> UploadFail;
		/// <summary>
		/// Raised after every pass, with the number of events fully uploaded in it (none offline), so
		/// the home screen rebinds its recent events.
		/// </summary>
		public event Action<int> UploadsCompleted;

		public UploadService(IMindaMatingAPIService apiService, IQueryService queryService)
		{
			_apiService = apiService;
			_queryService = queryService;
		}

		protected override void Pass(bool connected)
		{
			if (!connected)
			{
				UploadsCompleted?.Invoke(0);
				return;
			}
			int uploaded = 0;
			foreach (AnimalEvent animalEvent in _queryService.GetUnsentEvents().Where(x => x.Status != EventStatus.Partial))
			{
				animalEvent.Status = EventStatus.Uploading;
				UploadStart?.Invoke(animalEvent);

				// A cow that fails is left unsent and the others still go.
				string failure = null;
				foreach (AssociatedCow cow in animalEvent.AssociatedCows)
				{
					try
					{
						if (Send(animalEvent, cow))
						{
							cow.Status = EventStatus.Uploaded;
							_queryService.UpdateAssociatedCow(cow);
						}
						else
						{
							failure = "The web service did not accept the event.";
						}
					}
					catch (Exception e)
					{
						failure = e.Message;
					}
				}

				if (failure == null)
				{
					animalEvent.Status = EventStatus.Uploaded;
					animalEvent.UploadedDate = DateTime.Now;
					_queryService.UpdateEvent(animalEvent);
					uploaded++;
					UploadSuccess?.Invoke(animalEvent);
				}
				else
				{
					animalEvent.Status = EventStatus.Complete;
					UploadFail?.Invoke(animalEvent, failure);
				}
			}
			UploadsCompleted?.Invoke(uploaded);
		}

		private bool Send(AnimalEvent animalEvent, AssociatedCow cow)
		{
			if (animalEvent.EventType == EventType.Heat)
			{
				return _apiService.PutHeatEvent(new HeatEventDTO(animalEvent, cow));
			}
			if (animalEvent.EventType == EventType.DIYMating)
			{
				return _apiService.PutDIYMatingEvent(new DIYMatingEventDTO(animalEvent, cow));
			}
			return _apiService.PutNaturalMatingEvent(new NaturalMatingDTO(animalEvent, cow));
		}
	}
}
