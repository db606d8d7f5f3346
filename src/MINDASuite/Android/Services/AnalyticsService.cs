using Android.Content;
using Android.Gms.Analytics;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDASuite.Core.Android.Services
{
	/// <summary>
	/// Sends the app's events to its analytics tracker, with the user and the herd as custom
	/// dimensions 1 and 2.
	/// </summary>
	public class AnalyticsService : IAnalyticsService
	{
		private readonly Tracker _tracker;

		public AnalyticsService(Context context, string trackingId)
		{
			_tracker = GoogleAnalytics.GetInstance(context).NewTracker(trackingId);
		}

		public void TrackEvent(string category, string userId, string herd, string action, string label)
		{
			_tracker.Send(new HitBuilders.EventBuilder()
				.SetCategory(category)
				.SetAction(action)
				.SetLabel(label)
				.SetCustomDimension(1, userId)
				.SetCustomDimension(2, herd)
				.Build());
		}
	}
}
