using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDAMating.Core.Domain.Model;
using DORVIREN.MINDAMating.Core.ViewModels;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The recently used semen batches offered on the bull code screen, each with a button that
	/// forgets it.
	/// </summary>
	public class FavouriteBatchesListAdapter : RowAdapter<SemenBatch>
	{
		private readonly EnterBullCodeViewModel _viewModel;

		public FavouriteBatchesListAdapter(Activity context, EnterBullCodeViewModel viewModel)
			: base(context, () => viewModel.FavouriteBatches)
		{
			_viewModel = viewModel;
		}

		/// <summary>
		/// Inflates a new row each time, so the remove handler is attached once and refers to this
		/// row's batch.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var batch = this[position];
			var view = _context.LayoutInflater.Inflate(Resource.Layout.FavouriteItem, null);
			view.FindViewById<TextView>(Resource.Id.BullCode).Text = batch.BullCode.ToString();
			view.FindViewById<TextView>(Resource.Id.SemenBatchNumber).Text = batch.BatchCode;
			view.FindViewById<View>(Resource.Id.RemoveFavourite).Click += (sender, e) =>
			{
				_viewModel.RemoveFavourite(batch);
				NotifyDataSetChanged();
			};
			return view;
		}
	}
}
