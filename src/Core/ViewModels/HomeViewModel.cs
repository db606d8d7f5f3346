/*
 * Backs the home screen: it tracks the selected herd, stores its BP number in settings and
 * application state, builds date-grouped lists of recent events with a count of unsent cows, and
 * starts new partial events. SelectHerd loads herd data on thread-pool threads and reports the
 * result through AnimalsLoadComplete. LoadRecentMatingEvents must run after a herd is set before
 * RecentMatingEvents, UnsentEventsCount and UnsentEventsMessage reflect that herd. StartEvent and
 * StartHeatEvent need CurrentHerd to be non-null. The other members pass calls through to the
 * query, authorization and analytics services or build fixed dialog text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Events;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class HomeViewModel
	{
		private IMindaAuthorizationService _mindaAuthorizationService;
		private ICredentialsService _credentialsService;
		private MatingApplicationSettings _settings;
		private readonly RefreshHerdsAndAnimalsService _refreshService;
		private readonly IQueryService _queryService;
		private readonly IAnalyticsService _analyticsService;
		private readonly ApplicationState _applicationState;
		/// <summary>
		/// Prefix made from the suite tag and the app tag, passed to every LogHelper call in this
		/// class.
		/// </summary>
		private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, 
		                                            "HomeViewModel");

		public string NoEventsMessage = "No recent events.";

		/// <summary>
		/// Only SelectHerd and ClearHerd set this; null means no herd, and NavigationTitle,
		/// HoldingPenMessage and LoadRecentMatingEvents each check for that case.
		/// </summary>
		public Herd CurrentHerd { get; private set; }

		public HomeViewModel(IMindaAuthorizationService mindaAuthorizationService, ICredentialsService credentialsService, MatingApplicationSettings settings, 
			RefreshHerdsAndAnimalsService refreshService, IQueryService queryService, ApplicationState applicationState, IAnalyticsService analyticsService)
		{
			_mindaAuthorizationService = mindaAuthorizationService;
			_credentialsService = credentialsService;
			_settings = settings;
			_refreshService = refreshService;
			_queryService = queryService;
			_applicationState = applicationState;
			_analyticsService = analyticsService;
			RecentMatingEvents = new List<RecentAnimalEventDateGroupModel>();
		}

		public string NavigationTitle
		{
			get
			{
				if (CurrentHerd == null)
				{
					return "No Herd Selected";
				}
				else
				{
					// Herd name and customer name joined by a single space.
					return CurrentHerd.Name + " " + CurrentHerd.CustomerName;
				}
			}
		}

		/// <summary>
		/// Reads the values LoadRecentMatingEvents last computed, so it is stale until that method
		/// runs again. Example: with groups present, a count of 1 gives "1 unsent event", 3 gives
		/// "3 unsent events", and 0 gives "All events uploaded".
		/// </summary>
		public string UnsentEventsMessage
		{
			get
			{
				if (RecentMatingEvents.Count == 0)
				{
					return "No recent events";
				}

				if (UnsentEventsCount < 1)
				{
					return "All events uploaded";
				}

				return string.Format("{0} unsent event{1}", UnsentEventsCount,
				                     UnsentEventsCount == 1 ? string.Empty : "s");
			}
		}

		/// <summary>
		/// Queries the stored herd on every read instead of using CurrentHerd, so it shows the
		/// stored count at the time of the read. Example: EventsInHoldingPen 2 gives "2 unapproved
		/// events in the Holding Pen", while null or 0 gives an empty string.
		/// </summary>
		public string HoldingPenMessage
		{
			get
			{
				var returnString = string.Empty;

				if (CurrentHerd != null)
				{
					var herd = _queryService.GetHerd(CurrentHerd.AnimalGroupBPNumber);

					if (herd.EventsInHoldingPen != null && herd.EventsInHoldingPen > 0)
					{
						returnString = herd.EventsInHoldingPen + " unapproved event" + (herd.EventsInHoldingPen == 1 ? string.Empty : "s") + " in the Holding Pen";
					}
				}
				return returnString;
			}
		}

		public List<MenuHerd> GetHerdsForMenu()
		{
			return _queryService.GetHerdsForMenu().ToList();
		}

		public void ClearHerd()
		{
			_settings.SelectedHerdBPNumber = null;
			CurrentHerd = null;
		}

		public void SignIn()
		{
			_mindaAuthorizationService.SignIn();
		}

		/// <summary>
		/// The herd is cleared first, so the stored selection is already gone when the sign out
		/// runs.
		/// </summary>
		public void SignOut()
		{
			ClearHerd();
			_mindaAuthorizationService.SignOut();
		}

		/// <summary>
		/// True only when the credentials service holds a non-empty username that differs from the
		/// username in settings; a null or empty stored credential gives false.
		/// </summary>
		public bool NotAuthenticatedWithSharedAccount
		{
			get
			{
				return !string.IsNullOrEmpty(_credentialsService.Username) &&
					   _settings.Username != _credentialsService.Username;
			}
		}

		public List<RecentAnimalEventDateGroupModel> RecentMatingEvents { get; private set; }

		public int UnsentEventsCount { get; private set; }

		/// <summary>
		/// Events are grouped by calendar day in the order the query returns them, and only the
		/// first batch in each new day group gets ShowHeader set. The unsent count is per cow, not
		/// per event. Example: two events on the same day, one with two cows of which one is
		/// uploaded and one with a single unsent cow, give one group of two batches and
		/// UnsentEventsCount 2.
		/// </summary>
		public void LoadRecentMatingEvents()
		{
			// With no herd, the method returns and leaves the previous list and count unchanged.
			if (CurrentHerd == null)
			{
				return;
			}
			var events = _queryService.GetEvents(CurrentHerd.AnimalGroupBPNumber);
			var unsentCount = 0;
			var dateGroups = new List<RecentAnimalEventDateGroupModel>();
			var viewModels = new List<RecentAnimalEventBatchViewModel>();
			foreach (var e in events)
			{
				var vm = new RecentAnimalEventBatchViewModel(_queryService)
				{
					Event = e
				};

				// Matches on .Date, which ignores the time of day, so an event that arrives out of
				// date order still joins the group already made for its day.
				var group = dateGroups.FirstOrDefault(x => x.EventDate.Date == e.EventDate.Date);
				if (group == null)
				{
					group = new RecentAnimalEventDateGroupModel()
					{
						EventDate = e.EventDate.Date,
					};

					dateGroups.Add(group);
					vm.ShowHeader = true;
				}

				group.Batches.Add(vm);
				viewModels.Add(vm);
				unsentCount += e.AssociatedCows.Count(x => x.Status != EventStatus.Uploaded);

			}

			UnsentEventsCount = unsentCount;
			// Replaces the list as a whole, so a caller holding the old list keeps the earlier
			// snapshot.
			RecentMatingEvents = dateGroups;
		}

		public void ClearPartialEvents()
		{
			_queryService.DeletePartialEvents();
		}

		public bool AnimalsExistForHerd(string animalGroupBPNumber)
		{
			return _queryService.AnimalsExistForHerd(animalGroupBPNumber);
		}

		/// <summary>
		/// When there is no herd, or the store has no animals for it, this also clears the
		/// selection before it returns false.
		/// </summary>
		public bool AnimalsExistForCurrentHerd()
		{
			if (CurrentHerd == null || !_queryService.AnimalsExistForHerd(CurrentHerd.AnimalGroupBPNumber))
			{
				ClearHerd();
				return false;
			}
			return true;
		}

		public event EventHandler<AnimalsLoadedEventArgs> AnimalsLoadComplete;

		/// <summary>
		/// Throws ArgumentException for a null, empty or whitespace number. If animals are already
		/// stored, the herd becomes current at once on the calling thread and AnimalsLoadComplete
		/// fires there with true, while a refresh runs in the background. Otherwise the herd is set
		/// only if the background download produced animals, and the event fires on the pool thread
		/// with true, or with false if the download threw. In both cases a separate pool item
		/// fetches the holding-pen count.
		/// </summary>
		public void SelectHerd(string animalGroupBPNumber, bool foreground = false)
		{
			if (string.IsNullOrWhiteSpace(animalGroupBPNumber))
			{
				throw new ArgumentException("Need a valid animal group bp number");
			}

			//has to be called on background thread, cant run on the UI thread
			if (AnimalsExistForHerd(animalGroupBPNumber))
			{
				LogHelper.Verbose(TAG, "Animals already exist for the currently selected herd.");
				// A failed refresh here is only logged, because the herd has already been selected
				// from stored data.
				ThreadPool.QueueUserWorkItem(context =>
				{
					try
					{
						_refreshService.DownloadAnimalsSyncWithRefresh(animalGroupBPNumber);
						LogHelper.Verbose(TAG, "Downloaded animals.");
					}
					catch (Exception e)
					{
						LogHelper.Error(TAG, "Error on loading animals: " + e.Message);
					}
				});
				_settings.SelectedHerdBPNumber = animalGroupBPNumber;
				CurrentHerd = _queryService.GetHerd(animalGroupBPNumber);
				_applicationState.CurrentHerd = CurrentHerd;
				OnAnimalsLoaded(true);
			}
			else
			{
				LogHelper.Verbose(TAG, "No animals exist for the currently selected herd.");

				// In this branch AnimalsLoadComplete handlers run on a thread-pool thread, not on
				// the caller's thread.
				ThreadPool.QueueUserWorkItem(context =>
				{
					try
					{
						_refreshService.DownloadAnimalsSyncWithRefresh(animalGroupBPNumber);
						//if we downloaded the animals then set the herd
						if (_queryService.AnimalsExistForHerd(animalGroupBPNumber))
						{
							_settings.SelectedHerdBPNumber = animalGroupBPNumber;
							CurrentHerd = _queryService.GetHerd(animalGroupBPNumber);
							_applicationState.CurrentHerd = CurrentHerd;
						}
						// Raised with true even when the download left no animals, so handlers
						// have to check CurrentHerd or AnimalsExistForCurrentHerd.
						OnAnimalsLoaded(true);
					}
					catch (Exception e)
					{
						LogHelper.Error(TAG, "Error on loading animals: {0}", e);
						OnAnimalsLoaded(false);
					}
				});
			}

			// Runs in both branches and apart from the animal download, so its errors never change
			// the loaded flag.
			ThreadPool.QueueUserWorkItem(context =>
				{
					try
					{
						_refreshService.DownloadNumberOfPending(animalGroupBPNumber);
					}
					catch (Exception e)
					{
						LogHelper.Error(TAG, "Error on loading holding pen status: {0}", e);
					}
				});
		}

		public AnimalEvent CurrentEvent
		{
			get
			{
				return _applicationState.CurrentEvent;
			}
		}
		
		/// <summary>
		/// Needs CurrentHerd to be set, because the herd's fields are copied onto the event. The
		/// new event becomes the application-wide current event and is stored at once with Partial
		/// status.
		/// </summary>
		public void StartHeatEvent()
		{
			var newEvent = new AnimalEvent();
			newEvent.Id = Guid.NewGuid();
			newEvent.CreatedDate = DateTime.Now;
			newEvent.EventDate = DateTime.Now.Date; //use local device date
			newEvent.EventType = EventType.Heat;
			newEvent.Status = EventStatus.Partial; //starts off as a partial event
			newEvent.AnimalGroupBPNumber = CurrentHerd.AnimalGroupBPNumber;
			newEvent.HerdName = CurrentHerd.Name;
			newEvent.HerdCustomerName = CurrentHerd.CustomerName;
			newEvent.AssociatedCows = new List<AssociatedCow>();
			_applicationState.CurrentEvent = newEvent;
            _queryService.UpdateEvent(newEvent);
		}
		
		/// <summary>
		/// Same as StartHeatEvent, except that EventType stays unset for a later step to choose.
		/// </summary>
		public void StartEvent()
		{
			var newEvent = new AnimalEvent();
			newEvent.Id = Guid.NewGuid();
			newEvent.CreatedDate = DateTime.Now;
			newEvent.EventDate = DateTime.Now.Date; //use local device date
			//starts null, can be mating or ig depnding on the page the user starts from
			newEvent.Status = EventStatus.Partial; //starts off as a partial event
			newEvent.AnimalGroupBPNumber = CurrentHerd.AnimalGroupBPNumber;
			newEvent.HerdName = CurrentHerd.Name;
			newEvent.HerdCustomerName = CurrentHerd.CustomerName;
			newEvent.AssociatedCows = new List<AssociatedCow>();
			_applicationState.CurrentEvent = newEvent;
            _queryService.UpdateEvent(newEvent);
		}

		private void OnAnimalsLoaded(bool animalsLoaded)
		{
			// The delegate is copied to a local first, so a handler removed on another thread
			// between the null check and the call cannot cause a NullReferenceException.
			var handler = AnimalsLoadComplete;

			if (handler != null)
			{
				handler(this, new AnimalsLoadedEventArgs(animalsLoaded));
			}
		}

		/// <summary>
		/// Each tracking call sends the user ID and the selected herd number from settings, and
		/// that number is null after ClearHerd.
		/// </summary>
		public void TrackManualSync()
		{
			_analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, "manual_sync", null);
		}

		public void TrackViewEventGroup()
		{
			_analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, "view_event_group", null);
		}

		public void TrackSignOut()
		{
			_analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, "sign_out", null);
		}

		/// <summary>
		/// Each dialog getter builds a new DialogContent on every read; NoAnimalsDialog and
		/// HerdUnavailableDialog set no negative button.
		/// </summary>
		public DialogContent SignOutDialog
		{
			get
			{
				return new DialogContent
				{
					Title = "Sign Out",
					Message = "Are you sure you wish to sign out?",
					PositiveButtonText = "Sign Out",
					NegativeButtonText = "No"
				};
			}
		}

		public DialogContent NoInternetConnectionDialog
		{
			get
			{
				return new DialogContent
				{
					Title = "Error",
					Message = "MINDA Mating cannot connect to the internet.",
					PositiveButtonText = "Retry",
					NegativeButtonText = "Cancel"
				};
			}
		}

		public DialogContent NoAnimalsDialog
		{
			get
			{
				return new DialogContent
				{
					Title = "Herd Unavailable",
					Message = "This herd has no eligible animals.",
					PositiveButtonText = "OK"
				};
			}
		}

		public DialogContent HerdUnavailableDialog
		{
			get
			{
				return new DialogContent
				{
					Title = "Herd Unavailable",
					Message = "This herd is not currently available.",
					PositiveButtonText = "OK"
				};
			}
		}

		public DialogContent MINDAWebErrorLoadingHerdsDialog
		{
			get
			{
				return new DialogContent
				{
					Title = "Error",
					Message = "MINDA on the web has encountered an error and is currently unable to load your herds.",
					PositiveButtonText = "Retry",
					NegativeButtonText = "Cancel"
				};
			}
		}

		protected virtual void RunOnBackgroundThread(Action action)
		{
			ThreadPool.QueueUserWorkItem(context =>
			{
				action();
			});
		}
	}
}
