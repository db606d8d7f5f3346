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
	public class BullsListAdapter : BaseAdapter<Animal>
	{
		private readonly Activity _context;
		private readonly EnterBullBirthIDViewModel _viewModel;

		public BullsListAdapter(Activity context, EnterBullBirthIDViewModel viewModel)
		{
			_context = context;
			_viewModel = viewModel;
		}

		public override Animal this[int position]
		{
			get { return _viewModel.Bulls[position]; }
		}

		public override int Count
		{
			get { return _viewModel.Bulls.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.BullItem, null);
			view.FindViewById<TextView>(Resource.Id.BullBirthID).Text = this[position].BirthId;
			return view;
		}
	}
}
