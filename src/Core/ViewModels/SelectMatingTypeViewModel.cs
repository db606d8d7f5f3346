/*
 * Lets the user pick the mating type of the current event and stores the choice; the options are
 * every EventType value except Heat.
 */
using System.Collections.Generic;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Core.ViewModels
{
	public class SelectMatingTypeViewModel : EventStepViewModel
	{
		private readonly List<EventType> _optionsList;

		public SelectMatingTypeViewModel(ApplicationState applicationState, IQueryService queryService)
			:base(applicationState, queryService)
		{
			_optionsList = EnumUtil.ToList<EventType>();
			_optionsList.Remove(EventType.Heat);
		}

		public List<EventType> OptionsList
		{
			get
			{
				return _optionsList;
			}
		}

		public string Title
		{
			get
			{
				return "Mating Type";
			}
		}

		/// <summary>
		/// Changing the type clears the fields that belong to the other kind of mating, so values
		/// from an earlier choice do not stay on the event. DIY drops the bull display ID, and any
		/// other type drops the semen batch, bull code and product. The event is then stored.
		/// </summary>
		public void UpdateEvent(EventType type)
		{
			Event.EventType = type;
		    if (type == EventType.DIYMating)
		    {
		        Event.BullDisplayId = null;
		    }
		    else
		    {
                Event.SemenBatchCode = null;
		        Event.BullCode = null;
                Event.Product = null;
		    }
		    _queryService.UpdateEvent(Event);
		}
	}
}
