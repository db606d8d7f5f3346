using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The recent events of the home screen, one row each, day after day; the first event of a day
	/// carries the day's header.
	/// </summary>
	public class RecentEventsAdapter : RowAdapter<RecentAnimalEventBatchViewModel>
	{
		public RecentEventsAdapter(Activity context, List<RecentAnimalEventDateGroupModel> dateGroups)
			: this(context, dateGroups.SelectMany(x => x.Batches).ToList())
		{
		}

		private RecentEventsAdapter(Activity context, List<RecentAnimalEventBatchViewModel> events)
			: base(context, () => events)
		{
			Events = events;
		}

		/// <summary>
		/// The rows, in list order.
		/// </summary>
		public List<RecentAnimalEventBatchViewModel> Events { get; private set; }

		/// <summary>
		/// Draws into convertView when one is given, so a row can be redrawn in place.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.RecentEventItem, null);
			var header = view.FindViewById<TextView>(Resource.Id.DateHeader);
			header.Text = item.EventDateDisplay;
			header.Visibility = item.ShowHeader ? ViewStates.Visible : ViewStates.Gone;

			view.FindViewById<TextView>(Resource.Id.CowName).Text = item.CowSummary;
			view.FindViewById<TextView>(Resource.Id.EventType).Text = item.EventTypeDisplay;
			view.FindViewById<TextView>(Resource.Id.BullName).Text = item.BullDisplay;
			view.FindViewById<TextView>(Resource.Id.BatchCode).Text = item.Detail;
			view.FindViewById<TextView>(Resource.Id.UploadInProgress).Text = UploadStatus(item.Event.Status);
			view.FindViewById<View>(Resource.Id.Expand).Visibility = item.Cows.Count > 1 ? ViewStates.Visible : ViewStates.Gone;
			return view;
		}

		private static string UploadStatus(EventStatus status)
		{
			switch (status)
			{
				case EventStatus.Uploaded:
					return "Uploaded";
				case EventStatus.Uploading:
					return "Uploading";
				default:
					return "Not sent";
			}
		}
	}
}
