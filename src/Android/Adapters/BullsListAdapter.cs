using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The recently used bulls that match the birth ID typed so far, by birth ID.
	/// </summary>
	public class BullsListAdapter : RowAdapter<Animal>
	{
		public BullsListAdapter(Activity context, EnterBullBirthIDViewModel viewModel)
			: base(context, () => viewModel.Bulls)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.BullItem, null);
			view.FindViewById<TextView>(Resource.Id.BullBirthID).Text = this[position].BirthId;
			return view;
		}
	}
}
