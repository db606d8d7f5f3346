/*
 * Lets the user pick the product for the current event from every Product value and stores the
 * choice. UpdateEvent reports whether the batch and bull already entered were cleared, so the
 * caller knows they have to be entered again.
 */
using System.Collections.Generic;
using System.Linq;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class SelectProductViewModel : EventStepViewModel
	{
		private readonly List<Product> _optionsList;

		public SelectProductViewModel(ApplicationState applicationState, IQueryService queryService)
			:base(applicationState, queryService)
		{
			_optionsList = EnumUtil.ToList<Product>();
		}

		public List<Product> OptionsList
		{
			get
			{
				return _optionsList;
			}
		}

        /// <summary>
        /// Traced cases: choosing the same product again returns false; going from no product to
        /// Nominated returns true; going from Nominated to any other product returns true; going
        /// from no product to a product outside the two tested here returns false.
        /// </summary>
        private bool ReEnterBatchAndBull(Product newProduct)
        {
            if (Event.Product == newProduct && Event.Product != null)
            {
                return false;
            }

            // Batch and bull are re-entered when moving to or from NonDORVIREN or Nominated;
            // moving between other products keeps them.
            if ((newProduct == Product.NonDORVIREN || newProduct == Product.Nominated) ||
                 ((Event.Product == Product.NonDORVIREN || Event.Product == Product.Nominated) && Event.Product != null))
            {
                return true;
            }
            
            return false;
        }

		public string Title
		{
			get
			{
				return "Product";
			}
		}

        public bool UpdateEvent(Product newProduct)
        {
            bool returnValue = false;

            if (ReEnterBatchAndBull(newProduct))
	        {
                // The batch becomes an empty string while the bull code becomes null.
                Event.SemenBatchCode = string.Empty;
                Event.BullCode = null;
                returnValue = true;
	        }
            Event.Product = newProduct;
            _queryService.UpdateEvent(Event);

            return returnValue;
        }
	}
}
