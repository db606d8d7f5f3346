/*
 * Lists the herds given at construction, one row each with the herd's name and its customer's
 * name.
 */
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
	public class HerdListAdapter : RowAdapter<Herd>
	{
		public HerdListAdapter(Activity context, List<Herd> herds)
			: base(context, () => herds)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var herd = this[position];
			// A reused convertView is fine here because both texts are set on every call, so
			// nothing of the row's former herd remains.
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.HerdItem, null);
			view.FindViewById<TextView>(Resource.Id.HerdName).Text = herd.Name;
			view.FindViewById<TextView>(Resource.Id.HerdCustomerName).Text = herd.CustomerName;
			return view;
		}
	}
}
