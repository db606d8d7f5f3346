using DORVIREN.MINDAMating.Core.Services;
using System.Collections.Generic;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core;
using System.Text.RegularExpressions;
using DORVIREN.MINDAMating.Core.Domain;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
    /// <summary>
    /// Collects and validates the semen batch code for the current event; Nominated and NonDORVIREN
    /// products skip the format checks.
    /// </summary>
    public class EnterSemenBatchViewModel : EventStepViewModel
    {
        public EnterSemenBatchViewModel (ApplicationState applicationState, IQueryService queryService) : base(applicationState, queryService)
        {
            FavouriteBatches = new List<SemenBatch>();
        }

        public string Title
        {
            get { return "Batch Number"; }
        }

        public string SemenBatchCode { get; set; }    

        public int MaxFieldLength {
            // Nominated and NonDORVIREN codes allow one more character (6) than the other products
            // (5).
            get { return (Event.Product == Product.Nominated || Event.Product == Product.NonDORVIREN) ? 6 : 5; }
        }

        public List<SemenBatch> FavouriteBatches { get; set; }

        public bool CanNext {
            // A batch code is optional for Nominated and NonDORVIREN products but required for all
            // others.
            get { return (Event.Product == Product.Nominated || Event.Product == Product.NonDORVIREN) || !string.IsNullOrEmpty(SemenBatchCode); }
        }

        public void Initialise ()
        {
            if (Event != null) {
                SemenBatchCode = Event.SemenBatchCode;
            }
        }

        public bool IsBatchCodeValid
        {
            get {
                if (SemenBatchCode == null)
                    return false;

                // Only non-Nominated, non-NonDORVIREN codes must match the liquid or frozen
                // pattern; any non-null code passes otherwise.
                if (Event.Product != Product.Nominated && Event.Product != Product.NonDORVIREN)
                    return IsLiquid(SemenBatchCode) || IsFrozen(SemenBatchCode);

                return true;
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

        private bool IsDORVIRENBullCode(int code)
        {
            return code >= 100000 && code <= 999999;
        }

        public bool NoInvalidCharacters
        {
            // A null SemenBatchCode makes Regex.IsMatch throw on the checked products.
            get { return (Event.Product == Product.Nominated || Event.Product == Product.NonDORVIREN) || Regex.IsMatch(SemenBatchCode, "^[A-Za-z]{1,2}\\d*$"); }
        }

        public string FormatHelperText
        {
            get { return (Event.Product == Product.Nominated || Event.Product == Product.NonDORVIREN) ? "e.g. XY123" : "e.g. X123, X1234, XY123"; }
        }

        public DialogContent InvalidBatchCodeDialog
        {
            get {
                return new DialogContent {
                    Title = "Invalid Batch Number",
                    Message = "The Batch Number entered is in an invalid format.",
                    PositiveButtonText = "Re-type Batch Number"
                };
            }
        }

        /// <summary>
        /// Copies the entered code onto the event before persisting, so the saved event carries it.
        /// </summary>
        public void UpdateEvent()
        {
            Event.SemenBatchCode = SemenBatchCode;
            _queryService.UpdateEvent(Event);
        }
    }
}
