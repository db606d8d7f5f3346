/*
 * Lets the user pick or type the bull for the current event by birth ID, kept as three parts:
 * participant code, year and sequence number. Initialise fills the parts from the herd name or the
 * event's existing bull, then loads the herd's bulls that have a birth ID, most recently used
 * first. FilterBulls narrows Bulls with the pattern from BirthIDFilter. FindAnimal and IsMale
 * check the composed ID against the store, and UpdateEvent writes the ID and key to the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core;
using DORVIREN.MINDASuite.Core.Domain;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class EnterBullBirthIDViewModel : EventStepViewModel
	{
		/// <summary>
		/// The full herd list loaded by Initialise; Bulls is the filtered view rebuilt from it.
		/// </summary>
		List<Animal> _allBulls;

		public EnterBullBirthIDViewModel (IQueryService queryService, ApplicationState applicationState) : base (applicationState, queryService)
		{
			_allBulls = new List<Animal>();
			Bulls = new List<Animal>();
		}

		public void Initialise()
		{
			// Year and sequence reset on every call. The participant code defaults to the herd
			// name and changes only when the event already has a bull whose display ID parses.
			BirthIDYear = BirthIDSequenceNumber = string.Empty;
			BirthIDParticipantCode = CurrentHerd.Name;

			if(Event != null)
			{
				if(Event.BullAnimalKey != null)
				{
					BirthID = Event.BullDisplayId;
					BullAnimalKey = Event.BullAnimalKey;
				}
			}
			_allBulls = _queryService.GetBulls(CurrentHerd.AnimalGroupBPNumber)
				.Where(x=>!String.IsNullOrEmpty(x.BirthId))
				.OrderByDescending(x=>x.LastUsed).ToList();
			FilterBulls();
		}

		#region GUI

		public string Title
		{
			get 
			{
				return "Bull";
			}
		}

		public string BirthID
		{
			get 
			{
				return DomainHelper.BirthId(BirthIDParticipantCode, BirthIDYear, BirthIDSequenceNumber);
			}
			// Null clears all three parts. A value that fails BirthIDRegex leaves the parts
			// unchanged; a match takes groups 2, 3 and 4 as participant code, year and sequence.
			set 
			{
				if(value == null)
				{
					BirthIDSequenceNumber = BirthIDParticipantCode = BirthIDYear = null;
					return;
				}

				var match = DomainHelper.BirthIDRegex.Match(value);

				if(match.Success)
				{
					BirthIDParticipantCode = match.Groups[2].Value;
					BirthIDYear = match.Groups[3].Value;
					BirthIDSequenceNumber = match.Groups[4].Value;
				}
			}
		}

		/// <summary>
		/// Builds an anchored pattern that matches what has been typed of each part and allows for
		/// what is still missing. For example, participant code "AB", year "2" and an empty
		/// sequence give ^AB((?=[^AEIOUSZ])[A-Z\s]){1,2}-2[0-9]-[1-9][0-9]{0,3}$. A code of four or
		/// more characters, a year of two or more or a sequence of four or more adds nothing
		/// further.
		/// </summary>
		public string BirthIDFilter
		{
			get 
			{
				// With no participant code, three or four capitals or whitespace characters are
				// allowed, excluding A, E, I, O, U, S and Z.
				string idFilter = "^((?=[^AEIOUSZ])[A-Z\\s]){3,4}";

				if(!String.IsNullOrEmpty(BirthIDParticipantCode))
				{
					idFilter = "^" + System.Text.RegularExpressions.Regex.Escape(BirthIDParticipantCode);
					if(BirthIDParticipantCode.Length < 4)
					{
						idFilter += "((?=[^AEIOUSZ])[A-Z\\s]){" + (3-BirthIDParticipantCode.Length) + "," + (4-BirthIDParticipantCode.Length) + "}";
					}
				}

				idFilter += "-" + System.Text.RegularExpressions.Regex.Escape(BirthIDYear ?? string.Empty);

				if(String.IsNullOrEmpty(BirthIDYear))
				{
					idFilter += "[0-9]{2}";
				}
				else if(BirthIDYear.Length == 1)
				{
					idFilter += "[0-9]";
				}

				idFilter += "-" + System.Text.RegularExpressions.Regex.Escape(BirthIDSequenceNumber ?? string.Empty);

				if(String.IsNullOrEmpty(BirthIDSequenceNumber))
				{
					idFilter += "[1-9][0-9]{0,3}";
				}
				else if(BirthIDSequenceNumber.Length < 4)
				{
					idFilter += "[0-9]{0," + (4 - BirthIDSequenceNumber.Length) + "}";
				}
		
				return idFilter + "$";
			}
		}

		/// <summary>
		/// FindAnimal checks this first, so an incomplete ID never reaches the store.
		/// </summary>
		public bool EmptyFields
		{
			get 
			{
				return string.IsNullOrEmpty(BirthID) || 
					string.IsNullOrWhiteSpace(BirthIDYear) || 
					string.IsNullOrWhiteSpace(BirthIDSequenceNumber);
			}
		}

		public string BirthIDParticipantCode { get; set; }
		public string BirthIDYear { get; set; }
		public string BirthIDSequenceNumber { get; set; }

		public List<Animal> Bulls { get; private set; }
		#endregion

		public void FilterBulls()
		{
			// The typed parts are escaped in BirthIDFilter, so they are matched as plain text.
			var pattern = new System.Text.RegularExpressions.Regex(BirthIDFilter);
			
			Bulls.Clear();
			Bulls.AddRange(_allBulls.Where(x=>
			{
				return pattern.IsMatch(x.BirthId);
			
			}).ToList());
		}

		public int? BullAnimalKey { get; set; }

		/// <summary>
		/// When the fields are filled in, BullAnimalKey is overwritten with the lookup result,
		/// which may be null.
		/// </summary>
		public bool FindAnimal()
		{
			if(EmptyFields)
				return false;
			BullAnimalKey = _queryService.GetAnimalKey(CurrentHerd.AnimalGroupBPNumber, BirthID);
			return BullAnimalKey != null;
		}

		/// <summary>
		/// Looks the composed ID up again; an ID not found in the herd counts as not male.
		/// </summary>
		public bool IsMale()
		{
			var animal = _queryService.GetAnimal(CurrentHerd.AnimalGroupBPNumber, BirthID);
			if(animal == null)
				return false;
			return animal.IsMale;
		}

		#region GUI

		public bool IsBirthIDParticipantCodeValid
		{
			get { return DomainHelper.BirthIDPrefixRegex.IsMatch(BirthIDParticipantCode); }
		}

		public bool IsBirthIDValid
		{
			get 
			{ 
				return BirthID == null || DomainHelper.BirthIDRegex.IsMatch(BirthID); 
			}
		}

		#endregion

		/// <summary>
		/// The key written is whatever FindAnimal or Initialise last left in BullAnimalKey.
		/// </summary>
		public void UpdateEvent()
		{
			Event.BullDisplayId = BirthID;
			Event.BullAnimalKey = BullAnimalKey;

			_queryService.UpdateEvent(Event);
		}

		#region GUI

		public DialogContent InvalidBirthIdDialog
		{
			get 
			{
				return new DialogContent 
				{ 
					Title = "Invalid Birth ID",
					Message = "The Birth ID entered is in an invalid format.",
					PositiveButtonText = "Re-type ID",
					NegativeButtonText = "Skip ID"
				}; 
			}
		}

		public DialogContent AnimalNotFoundDialog
		{
			get 
			{
				return new DialogContent 
				{ 
					Title = Title + " Not Found",
					Message = "That birth ID does not exist in the current herd.",
					PositiveButtonText = "Try again"
				}; 
			}
		}

		public DialogContent FemaleAnimalSelectedDialog
		{
			get 
			{
				return new DialogContent 
				{ 
					Title = "Female Animal",
					Message = "Only male animals can be selected.",
					PositiveButtonText = "Try again"
				}; 
			}
		}

		#endregion
	}
}
