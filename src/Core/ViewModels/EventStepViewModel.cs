using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Domain.Model;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	/// <summary>
	/// A step of the event wizard, working on the application's current event and herd.
	/// </summary>
	public class EventStepViewModel
	{
		protected IQueryService _queryService;
		private readonly ApplicationState _applicationState;

		public EventStepViewModel(ApplicationState applicationState, IQueryService queryService)
		{
			_applicationState = applicationState;
			_queryService = queryService;
		}

		public AnimalEvent Event
		{
			get { return _applicationState.CurrentEvent; }
			set { _applicationState.CurrentEvent = value; }
		}

		public Herd CurrentHerd
		{
			get { return _applicationState.CurrentHerd; }
		}

		/// <summary>
		/// Deletes the current event and its cows.
		/// </summary>
		public void DeleteEvent()
		{
			_queryService.DeleteEvent(Event);
		}
	}
}
