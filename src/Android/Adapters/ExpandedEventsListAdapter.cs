/*
 * Shows one recent event's cows, one row each, reading the view model's Cows list on every call,
 * so rows follow that list's changes. Each row holds the cow's display ID and its warnings.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The cows of one recent event, each with its warnings.
	/// </summary>
	public class ExpandedEventsListAdapter : RowAdapter<AssociatedCow>
	{
		public ExpandedEventsListAdapter(Activity context, RecentAnimalEventBatchViewModel viewModel)
			: base(context, () => viewModel.Cows)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var cow = this[position];
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.EventAnimal, null);
			view.FindViewById<TextView>(Resource.Id.CowNumber).Text = cow.AnimalDisplayID;
			var warning = view.FindViewById<TextView>(Resource.Id.Warning);
			warning.Text = cow.Warnings;
			// Null or empty warnings hide the line, so a reused row never keeps another cow's
			// warning showing.
			warning.Visibility = string.IsNullOrEmpty(cow.Warnings) ? ViewStates.Gone : ViewStates.Visible;
			return view;
		}
	}
}
