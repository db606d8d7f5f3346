/*
 * Looks up an animal in the current herd by tag number or by birth ID, turns away failed lookups,
 * male animals and cows already on the event, and attaches a found animal to the current event as
 * an associated cow with warning text. FindAnimal must run and return true before UpdateEvent,
 * because UpdateEvent reads AnimalKey.Value, which throws while AnimalKey is null. A birth ID is
 * kept as three parts (participant code, year and sequence number). The BirthID property joins
 * them, and setting it splits a full ID back into them. Warnings merge the animal record's last
 * heat and mating dates with any existing heat or mating events for that animal.
 */
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core;
using System.Linq;
using System.Collections.Generic;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain;
using System;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
    public class FindAnimalViewModel : EventStepViewModel
    {
        IAnalyticsService _analyticsService;
        MindaApplicationSettings _settings;
        private readonly string TAG = string.Format("{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "FindAnimalViewModel");

        public FindAnimalViewModel(IQueryService queryService, ApplicationState applicationState, IAnalyticsService analyticsService, MindaApplicationSettings settings) : base(applicationState, queryService)
        {
            _analyticsService = analyticsService;
            _settings = settings;
        }

        public void Initialise ()
        {
            // Clears the typed fields and pre-fills the participant code with the current herd's
            // name, so a birth ID search starts with that prefix already in place.
            CowNumber = BirthIDYear = BirthIDSequenceNumber = string.Empty;
            BirthIDParticipantCode = CurrentHerd.Name;
        }

        public bool FindByBirthId { get; set; }

        public string Title
        {
            get { return "Animals"; }
        }

        public bool CanNext {
            // Next is allowed when the active search mode has input, or when at least one cow is
            // already attached, so a user who has added animals can move on with empty fields.
            get { return !EmptyFields || Event.AssociatedCows.Count > 0; }
        }

        public bool DuplicateAnimal {
            // Compares against the key left by the most recent FindAnimal call, so it only
            // reflects the animal now typed after a successful lookup.
            get { return Event.AssociatedCows.Any(x => x.AnimalKey == AnimalKey); }
        }

        public bool EmptyFields
        {
            get {
                if (!FindByBirthId) {
                    return string.IsNullOrWhiteSpace(CowNumber);
                } else {
                    // In birth ID mode the year and sequence number must not be blank, and the
                    // BirthID built from all three parts must not be empty.
                    return string.IsNullOrEmpty(BirthID) || string.IsNullOrWhiteSpace(BirthIDYear) || string.IsNullOrWhiteSpace(BirthIDSequenceNumber);                }
            }
        }

        public string BirthID { 
            get { return DomainHelper.BirthId(BirthIDParticipantCode, BirthIDYear, BirthIDSequenceNumber); }
            set {
                // Groups 2 to 4 of the match become the participant code, year and sequence
                // number; a value that does not match leaves all three parts as they were, with no
                // error.
                var match = DomainHelper.BirthIDRegex.Match(value);
                if (match.Success) {
                    BirthIDParticipantCode = match.Groups[2].Value;
                    BirthIDYear = match.Groups[3].Value;
                    BirthIDSequenceNumber = match.Groups[4].Value;
                }
            }
        }
        public string BirthIDParticipantCode { get; set; }
        public string BirthIDYear { get; set; }
        public string BirthIDSequenceNumber { get; set; }

        public bool IsBirthIDParticipantCodeValid
        {
            get { return DomainHelper.BirthIDPrefixRegex.IsMatch(BirthIDParticipantCode); }
        }

        public bool IsBirthIDValid
        {
            get { return DomainHelper.BirthIDRegex.IsMatch(BirthID); }
        }

        public string CowNumber { get; set; }

        public int? AnimalKey {get;private set; }

        public bool LookupInstalled { get; set; }

        public void UpdateEvent()
        {
            // The display ID follows the search mode, so it shows the birth ID or the tag number
            // as typed. Warnings are worked out once here and stored with the cow.
            var associatedCow = new AssociatedCow {
                Id = Guid.NewGuid(),
                AnimalEventID = Event.Id,
                AnimalKey = AnimalKey.Value,
                AnimalDisplayID = FindByBirthId ? BirthID : CowNumber,
                Warnings = GetAnimalWarnings(AnimalKey.Value)
            };
            _queryService.UpdateAssociatedCow(associatedCow);
            // The cow is saved through the query service first and then put at the front of the
            // event's list, so the newest animal shows first.
            Event.AssociatedCows.Insert(0, associatedCow);
        }

        public void DeleteAssociatedCow(AssociatedCow animal)
        {
            // Mirrors UpdateEvent: the stored record is removed first, then the in-memory entry.
            _queryService.DeleteAssociatedCow(animal);
            Event.AssociatedCows.Remove(animal);
        }

        public DialogContent AnimalNotFoundDialog
        {
            get {
                var content = string.Empty;
                if (FindByBirthId) {
                    content = "That birth ID does not exist in the current herd.";
                } else {
                    content = "That tag number does not exist in the current herd.";
                }

                return new DialogContent {
                    Title = (FindByBirthId ? "Birth ID" : "Tag Number")  + " Not Found",
                    Message = content,
                    PositiveButtonText = "Try again"
                };
            }
        }

        public DialogContent MaleAnimalSelectedDialog
        {
            get {
                return new DialogContent {
                    Title = "Male Animal",
                    Message = "Only female animals can be selected.",
                    PositiveButtonText = "Try again"
                };
            }
        }

        public bool FindAnimal()
        {
            // With empty fields this returns false without querying and leaves AnimalKey at its
            // previous value.
            if (EmptyFields) {
                return false;
            }
            if (FindByBirthId) {
                AnimalKey = _queryService.GetAnimalKey(CurrentHerd.AnimalGroupBPNumber, BirthID);
            } else {
                // A tag number that is not a number, or too large for one, matches no animal.
                int cowNumber;
                // Parsing drops leading zeros, so "042" and "42" find the same animal.
                AnimalKey = int.TryParse(CowNumber, out cowNumber) ? _queryService.GetAnimalKey(CurrentHerd.AnimalGroupBPNumber, cowNumber) : null;
            }

            return AnimalKey.HasValue;
        }

        public bool IsMale(int animalKey)
        {
            return _queryService.GetAnimal(animalKey).IsMale;
        }

        public bool IsHeat
        {
            get {
                return Event.EventType == EventType.Heat;
            }
        }

        DialogContent _shortReturnAlertDialog;
        public DialogContent ShortReturnAlertDialog
        {
            get {
                // Built on first access and then reused, so the button label keeps the event type
                // that IsHeat reported at that moment.
                if (_shortReturnAlertDialog == null) {
                    _shortReturnAlertDialog = new DialogContent {
                        Title = "Short Return",
                        Message = "This animal was mated x days ago.",
                        PositiveButtonText = string.Format("Record {0}", IsHeat ? "Heat" : "Mating"),
                        NegativeButtonText = "Re-type ID"
                    };
                }

                return _shortReturnAlertDialog;
            }
        }

        public DialogContent DuplicateAnimalDialog
        {
            get {
                return new DialogContent {
                    Title = "Invalid Animal",
                    Message = "This animal has already been added.",
                    PositiveButtonText = "Try again"
                };
            }
        }

        public String GetAnimalWarnings(int animalKey)
        {
            String message = String.Empty;

            var animal = _queryService.GetAnimal(animalKey);

            // An unknown animal gets no warning text at all, not even the contract line.
            if (animal == null) {
                return string.Empty;
            }

            var heatEvent = _queryService.GetExistingEventForAnimalKey(animal.AnimalKey, EventType.Heat);
            var diyMatingEvent = _queryService.GetExistingEventForAnimalKey(animal.AnimalKey, EventType.DIYMating);
            var naturalMatingEvent = _queryService.GetExistingEventForAnimalKey(animal.AnimalKey, EventType.NaturalMating);

            // Each date keeps the later of the record's date and an existing event's date. A
            // missing record date counts as DateTime.MinValue, so any event wins. DIY and natural
            // mating events both feed LastMatingDate, and the later of the two wins.
            if (heatEvent != null && (animal.LastHeatDate ?? DateTime.MinValue) < heatEvent.EventDate) {
                animal.LastHeatDate = heatEvent.EventDate;
            }

            if (diyMatingEvent != null && (animal.LastMatingDate ?? DateTime.MinValue) < diyMatingEvent.EventDate) {
                animal.LastMatingDate = diyMatingEvent.EventDate;
            }

            if (naturalMatingEvent != null && (animal.LastMatingDate ?? DateTime.MinValue) < naturalMatingEvent.EventDate) {
                animal.LastMatingDate = naturalMatingEvent.EventDate;
            }

            // Only the date that matches the event type is used. Days are counted between calendar
            // dates, so a heat at 23:59 yesterday counts as 1 day. For example, 1 day gives "Heat
            // 1 day ago", 3 days gives "Heat 3 days ago", and 18 or more days gives no date
            // message.
            int daysSinceLastEvent = 0;
            if (IsHeat && animal.LastHeatDate != null) {
                daysSinceLastEvent = (DateTime.Now.Date - animal.LastHeatDate.Value.Date).Days;
                if (daysSinceLastEvent == 0) {
                    message = "Heat today";
                } else if (daysSinceLastEvent < 18) {
                    var plural = daysSinceLastEvent > 1 ? "s" : string.Empty;
                    message = String.Format("Heat {0} day{1} ago", daysSinceLastEvent, plural);
                }
            } else if (!IsHeat && animal.LastMatingDate != null) {
                daysSinceLastEvent = (DateTime.Now.Date - animal.LastMatingDate.Value.Date).Days;
                if (daysSinceLastEvent == 0) {
                    message = "Mated today";
                } else if (daysSinceLastEvent < 18) {
                    var plural = daysSinceLastEvent > 1 ? "s" : string.Empty;
                    message = String.Format("Mated {0} day{1} ago", daysSinceLastEvent, plural);
                }
            }

            if (animal.HasContractMating) {
                // The contract note goes on its own line after any date message, or stands alone
                // when there is none.
                message += string.Format("{0}{1}", string.IsNullOrEmpty(message) ? string.Empty : Environment.NewLine, "DORVIREN contract cow");
            }

            return message;
        }

        public void TrackAnimalLookup()
        {
            // Records a lookup under the mating app's TAG with the current user ID and selected
            // herd number, and sends no extra data.
            _analyticsService.TrackEvent(MatingAppConstants.TAG, _settings.UserID, _settings.SelectedHerdBPNumber, "lookup_animal", null);
        }
    }
}
