/*
 * Backs the herd selection screen. LoadHerds calls the refresh service's herd download and then
 * reads every herd back through the query service. The constructor starts with an empty list, so
 * Herds can be read before any load. The class also passes sign-out on to the authorization
 * service and supplies dialog texts for connection failures, web errors and an empty herd list.
 */
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDAMating.Core.Services;
using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Domain.Model;
using System.Linq;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDASuite.Core;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
    public class HerdSelectionViewModel
    {
        IQueryService _queryService;
        IMindaAuthorizationService _authorizationService;
        RefreshHerdsAndAnimalsService _refreshService;
        List<Herd> _herds;
        private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "HerdSelectionViewModel");

        public HerdSelectionViewModel(IMindaAuthorizationService authorizationService, IQueryService queryService, RefreshHerdsAndAnimalsService refreshService)
        {
            _authorizationService = authorizationService;
            _queryService = queryService;
            _refreshService = refreshService;
            // Starts with an empty list so the screen can bind to Herds before LoadHerds runs.
            ClearHerds();
        }

        public readonly string NoAvailableFarmsMessage = "You don’t have any herds available.";

        public List<Herd> Herds
        {
            // Falls back to a new empty list when the field is null, for example after Herds is
            // set to null. That fallback is not stored, so anything added to it is lost.
            get { return _herds ?? new List<Herd>();}
            set { _herds = value;}
        }

        public void LoadHerds()
        {
            _refreshService.DownloadHerdsSync();
            // The query runs only after the download call returns, and it replaces the whole list
            // instead of merging into it.
            _herds = _queryService.GetAllHerds().ToList();
        }

        public void SignOut()
        {
            _authorizationService.SignOut();
        }

        public void ClearHerds()
        {
            Herds = new List<Herd>();
        }

        public DialogContent NoInternetConnectionDialog
        {
            get { return new DialogContent {
                    Title = "Error", 
                    Message = "MINDA Mating can't connect to the internet to get your herds.",
                    PositiveButtonText = "Retry",
                    NegativeButtonText = "Cancel"
                };
            }
        }

        public DialogContent MINDAWebErrorLoadingHerdsDialog
        {
            get { return new DialogContent {
                    Title = "Error", 
                    Message = "MINDA on the web has encountered an error and is currently unable to load your herds.",
                    PositiveButtonText = "Retry",
                    NegativeButtonText = "Cancel"
                };
            }
        }

        public DialogContent NoHerdsAvailableDialog
        {
            get { return new DialogContent {
                    Title = "No Herds Available", 
                    Message = "There are currently no herds available for MINDA Mating.",
                    PositiveButtonText = "Why?",
                    NegativeButtonText = "Cancel"
                };
            }
        }
    }
}
