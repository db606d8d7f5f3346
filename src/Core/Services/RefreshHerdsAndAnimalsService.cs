using System;
using System.Collections.Generic;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.WebService;
using DORVIREN.MINDASuite.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDAMating.Core.Services
{
	/// <summary>
	/// Downloads the user's herds, the selected herd's animals and its holding pen count.
	/// </summary>
	public class RefreshHerdsAndAnimalsService : PeriodicService
	{
		private readonly IMindaMatingAPIService _apiService;
		private readonly IQueryService _queryService;
		private readonly MindaApplicationSettings _settings;

		public event Action RefreshStart;
		public event Action<string> RefreshFail;
		public event Action RefreshSuccess;
		/// <summary>
		/// Raised instead of a refresh while offline.
		/// </summary>
		public event Action Suspended;

		public RefreshHerdsAndAnimalsService(IMindaMatingAPIService apiService, IQueryService queryService, MindaApplicationSettings settings)
		{
			_apiService = apiService;
			_queryService = queryService;
			_settings = settings;
		}

		/// <summary>
		/// Replaces the stored herds with those the web service serves now, keeping each herd's
		/// holding pen count until the next count is downloaded. The table is only cleared when a
		/// herd is no longer served, so a herd still served is never missing while others read it.
		/// </summary>
		public void DownloadHerdsSync()
		{
			List<Herd> herds = _apiService.GetHerds().ToList();
			List<Herd> stored = _queryService.GetAllHerds().ToList();
			foreach (Herd herd in herds)
			{
				herd.EventsInHoldingPen = stored.Where(x => x.AnimalGroupBPNumber == herd.AnimalGroupBPNumber).Select(x => x.EventsInHoldingPen).FirstOrDefault();
			}
			if (stored.Any(x => !herds.Any(y => y.AnimalGroupBPNumber == x.AnimalGroupBPNumber)))
			{
				_queryService.DeleteAllHerds();
			}
			_queryService.InsertAllHerds(herds);
		}

		/// <summary>
		/// Stores the herd's animals as served now, keeping when each was last used, and deletes
		/// those no longer served.
		/// </summary>
		public void DownloadAnimalsSyncWithRefresh(string animalGroupBPNumber)
		{
			List<Animal> animals = _apiService.GetAnimals(animalGroupBPNumber).Select(x => new Animal
			{
				AnimalKey = x.AnimalKey,
				AnimalGroupBPNumber = animalGroupBPNumber,
				BirthId = x.BirthId.ToString(),
				ManagementNumber = x.ManagementNumber,
				IsMale = x.Sex == "M",
				LastHeatDate = x.LastHeatDate,
				LastMatingDate = x.LastMatingDate,
				HasContractMating = x.HasContractMating
			}).ToList();
			_queryService.UpdateAllAnimals(animals, animalGroupBPNumber);

			HashSet<int> served = new HashSet<int>(animals.Select(x => x.AnimalKey));
			_queryService.DeleteAnimals(_queryService.GetAnimals(animalGroupBPNumber).Where(x => !served.Contains(x.AnimalKey)).ToList());
		}

		public void DownloadNumberOfPending(string animalGroupBPNumber)
		{
			_queryService.SetHoldingPenForHerd(animalGroupBPNumber, _apiService.GetPendingEvents(animalGroupBPNumber));
		}

		/// <summary>
		/// The herds, then the selected herd's animals and holding pen if it is still served.
		/// </summary>
		protected override void Pass(bool connected)
		{
			if (!connected)
			{
				Suspended?.Invoke();
				return;
			}
			RefreshStart?.Invoke();
			try
			{
				DownloadHerdsSync();
				string animalGroupBPNumber = _settings.SelectedHerdBPNumber;
				if (!string.IsNullOrWhiteSpace(animalGroupBPNumber) && _queryService.GetHerd(animalGroupBPNumber) != null)
				{
					DownloadAnimalsSyncWithRefresh(animalGroupBPNumber);
					DownloadNumberOfPending(animalGroupBPNumber);
				}
			}
			catch (Exception e)
			{
				RefreshFail?.Invoke(e.Message);
				return;
			}
			RefreshSuccess?.Invoke();
		}
	}
}
