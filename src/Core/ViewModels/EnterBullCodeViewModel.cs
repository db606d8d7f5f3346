/*
 * Handles the bull code step of an event and offers stored semen batches as favourites to pick
 * from. Initialise copies the event's bull code and filters the batches by the event's product.
 * SelectBatch fills in a batch's bull code and batch code, and UpdateEvent parses the code into
 * the event and saves it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DORVIREN.MINDAMating.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class EnterBullCodeViewModel : EventStepViewModel
	{
		public int MaxFieldLength = 6;

		public EnterBullCodeViewModel (ApplicationState applicationState, IQueryService queryService) : base(applicationState, queryService)
		{
			FavouriteBatches = new List<SemenBatch>();
		}

		#region GUI

		public string Title
		{
			get 
			{
				return "Bull Code";
			}
		}

		public string BullCode { get; set; }
		public List<SemenBatch> FavouriteBatches { get; set; }

		public bool CanNext
		{
			get { return !string.IsNullOrEmpty(BullCode); }
		}

		public string FormatHelperText
		{
			get 
			{
				if(Event.Product == Product.NonDORVIREN)
				{
					return "Bull Code";
				}
				return "e.g. 123456";
			}
		}

		#endregion

		public void Initialise()
		{
			if(Event != null)
			{
				// The event's BullCode is a nullable int, so a missing code becomes an empty
				// string here.
				BullCode = Event.BullCode.ToString();
			}

			var batches = _queryService.GetSemenBatches();

			// With no event or no product, FavouriteBatches keeps its previous list.
			if(Event != null && Event.Product != null)
			{
				switch(Event.Product.Value)
				{
					case Product.Nominated:
						FavouriteBatches = batches.Where(x=>IsDORVIRENBullCode(x.BullCode)).ToList();
						break;

					case Product.NonDORVIREN:
						FavouriteBatches = batches;
						break;

					default:
						// Other products keep only batches whose code matches the frozen or liquid
						// format and whose bull code has six digits.
						FavouriteBatches = batches.Where(x=> (IsFrozen(x.BatchCode) || IsLiquid(x.BatchCode)) && IsDORVIRENBullCode(x.BullCode)).ToList();
						break;
				}
			}
		}

		private bool IsLiquid(string code)
		{
			return Regex.IsMatch(code, MatingAppConstants.LiquidBatchFormat);
		}

		private bool IsFrozen(string code)
		{
			return Regex.IsMatch(code, MatingAppConstants.FrozenBatchFormat);
		}

		/// <summary>
		/// The six-digit range is inclusive: 100000 and 999999 pass, 99999 does not.
		/// </summary>
		private bool IsDORVIRENBullCode(int code)
		{
			return 100000 <= code && code <= 999999;		
		}

		#region GUI

		public bool IsBullCodeValid()
		{
			
			// Non-DORVIREN products accept any bull code, even an empty one.
			if(Event.Product == Product.NonDORVIREN)
			{
				return true;
			}
			return BullCode != null && Regex.IsMatch(BullCode, MatingAppConstants.DORVIRENBullCodeFormat);
		}

		public DialogContent InvalidBullCodeDialog
		{
			get 
			{
				return new DialogContent 
				{ 
					Title = "Invalid Bull Code",
					Message = "The Bull Code entered is in an invalid format.",
					PositiveButtonText = "Re-type Bull Code"
				}; 
			}
		}

		#endregion

		/// <summary>
		/// The batch code goes straight onto the event, but the bull code reaches it only when
		/// UpdateEvent parses BullCode.
		/// </summary>
		public void SelectBatch(SemenBatch batch)
		{
			BullCode = batch.BullCode.ToString();
			Event.SemenBatchCode = batch.BatchCode;
		}

		public void UpdateEvent()
		{
            // Text that does not parse as an int, such as an empty field, leaves the event's
            // previous bull code in place; the event is saved either way.
            int bcode = 0;
            if (int.TryParse(BullCode, out bcode))
            {
                Event.BullCode = bcode;
            }
			_queryService.UpdateEvent(Event);
		}

		/// <summary>
		/// Removes the batch from the store and from the list shown, so the screen updates without
		/// a reload.
		/// </summary>
		public void RemoveFavourite(SemenBatch batch)
		{
			_queryService.RemoveSemenBatch(batch);
			FavouriteBatches.Remove(batch);
		}

		public string SemenBatch { get; set; }
	}
}
