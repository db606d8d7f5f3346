using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDASuite.Core.Domain.Model;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The herds of the sliding menu: each with its name and count of unsent events, the current
	/// herd marked, and a herd no longer served drawn disabled.
	/// </summary>
	public class MenuHerdListAdapter : RowAdapter<MenuHerd>
	{
		private readonly string _selectedHerdBPNumber;

		public MenuHerdListAdapter(Activity context, List<MenuHerd> herds, string selectedHerdBPNumber)
			: base(context, () => herds)
		{
			_selectedHerdBPNumber = selectedHerdBPNumber;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var herd = this[position];
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.MenuHerdItem, null);
			var name = view.FindViewById<TextView>(Resource.Id.HerdName);
			name.Text = herd.DisplayName;
			view.Enabled = name.Enabled = herd.IsEnabled;

			var unsent = view.FindViewById<TextView>(Resource.Id.UnsentEventsCount);
			unsent.Text = herd.UnsentEventsCount.ToString();
			unsent.Visibility = herd.UnsentEventsCount > 0 ? ViewStates.Visible : ViewStates.Gone;

			view.FindViewById<View>(Resource.Id.menu_item_status).Visibility = herd.AnimalGroupBPNumber == _selectedHerdBPNumber ? ViewStates.Visible : ViewStates.Gone;
			return view;
		}
	}
}
