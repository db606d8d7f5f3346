/*
 * Holds the herd and animal event the app is working on. RestoreState reloads both by id through
 * the query service, taking the herd number from settings.
 */
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDASuite.Core.Services;
using System;
using Herd = DORVIREN.MINDASuite.Core.Domain.Model.Herd;

namespace DORVIREN.MINDAMating.Core
{
	public class ApplicationState
	{
		public Herd CurrentHerd { get; set; } 
		public AnimalEvent CurrentEvent { get; set; } 
	
		
		private IQueryService _queryService; 
		private MindaApplicationSettings _settings;
		
		public ApplicationState( IQueryService queryService, MindaApplicationSettings settings )
		{
			_queryService = queryService;
			_settings = settings;
		}
		
		public void RestoreState( Guid eventId )
		{
			// Both lookups replace the current values with whatever the query service returns for
			// these keys.
			CurrentEvent = _queryService.GetEvent( eventId );
			CurrentHerd = _queryService.GetHerd( _settings.SelectedHerdBPNumber );
		} 
		
		
	}
}
