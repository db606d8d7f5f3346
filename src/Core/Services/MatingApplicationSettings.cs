/*
 * Extends the shared settings with a flag for recording bulls on natural matings. The flag is
 * stored under the key "RecordBulls" and reads false if the key was never set.
 */
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDAMating.Core.Services;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDASuite.Core.Utilities;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDAMating.Core.Domain;


namespace DORVIREN.MINDAMating.Core.Services
{
	public class MatingApplicationSettings : MindaApplicationSettings
	{
		private IAnalyticsService _analyticsService;
		
		public MatingApplicationSettings( ISettingsService settingsService, IAnalyticsService analyticsService ) : base( settingsService )
		{
			_analyticsService = analyticsService;
		}
		
		private readonly string RECORD_BULLS_FOR_NATURAL_MATING = "RecordBulls";
		public bool RecordBullsForNaturalMatings
		{
			get
			{
				return _settingsService.GetBoolean( RECORD_BULLS_FOR_NATURAL_MATING, false );
			}
			set
			{
				// Compares with the stored value first, so writing the same value again neither
				// sends an analytics event nor writes to storage.
				if( RecordBullsForNaturalMatings != value )
				{
					// Each real change is tracked with the user and selected herd, then stored.
					_analyticsService.TrackEvent( MatingAppConstants.TAG, UserID, SelectedHerdBPNumber, "record_natural_bull_setting", value.ToString() );
					_settingsService.SetBoolean( RECORD_BULLS_FOR_NATURAL_MATING, value );
				}
			}
		}
	}
}
