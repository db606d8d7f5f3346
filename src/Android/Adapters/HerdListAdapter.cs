using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDASuite.Core.Domain.Model;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// The herds the user may choose from, by name and customer.
	/// </summary>
	public class HerdListAdapter : BaseAdapter<Herd>
	{
		private readonly Activity _context;
		private readonly List<Herd> _herds;

		public HerdListAdapter(Activity context, List<Herd> herds)
		{
			_context = context;
			_herds = herds;
		}

		public override Herd this[int position]
		{
			get { return _herds[position]; }
		}

		public override int Count
		{
			get { return _herds.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var herd = _herds[position];
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.HerdItem, null);
			view.FindViewById<TextView>(Resource.Id.HerdName).Text = herd.Name;
			view.FindViewById<TextView>(Resource.Id.HerdCustomerName).Text = herd.CustomerName;
			return view;
		}
	}
}
