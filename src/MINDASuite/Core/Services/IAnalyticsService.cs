/*
 * An interface that records one event by category, user, herd, action and label.
 */
namespace DORVIREN.MINDASuite.Core.Services
{
	public interface IAnalyticsService
	{
		void TrackEvent(string category, string userId, string herd, string action, string label);
	}
}
