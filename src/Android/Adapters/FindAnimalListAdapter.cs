using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The cows added to the current event, newest first, each with its warnings, its lookup icon
	/// and a button that takes it off the event.
	/// </summary>
	public class FindAnimalListAdapter : RowAdapter<AssociatedCow>
	{
		private readonly FindAnimalActivity _activity;
		private readonly FindAnimalViewModel _viewModel;

		public FindAnimalListAdapter(FindAnimalActivity context, FindAnimalViewModel viewModel)
			: base(context, () => viewModel.Event.AssociatedCows)
		{
			_activity = context;
			_viewModel = viewModel;
		}

		/// <summary>
		/// Inflates a new row each time, so the buttons' handlers are attached once and refer to
		/// this row's cow.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var cow = this[position];
			var view = _context.LayoutInflater.Inflate(Resource.Layout.FindAnimalCowItem, null);
			view.FindViewById<TextView>(Resource.Id.CowNumber).Text = cow.AnimalDisplayID;
			var warning = view.FindViewById<TextView>(Resource.Id.Warning);
			warning.Text = cow.Warnings;
			warning.Visibility = string.IsNullOrEmpty(cow.Warnings) ? ViewStates.Gone : ViewStates.Visible;

			view.FindViewById<View>(Resource.Id.LookupIcon).Click += (sender, e) => _activity.StartLookup(cow);
			view.FindViewById<View>(Resource.Id.Remove).Click += (sender, e) =>
			{
				_viewModel.DeleteAssociatedCow(cow);
				NotifyDataSetChanged();
			};
			return view;
		}
	}
}
