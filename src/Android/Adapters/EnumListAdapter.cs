using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// A list of enum values shown by their descriptions, with the selected one marked.
	/// </summary>
	public class EnumListAdapter<T> : RowAdapter<T> where T : struct, Enum
	{
		public EnumListAdapter(Activity context, List<T> items)
			: base(context, () => items)
		{
			SelectedIndex = -1;
		}

		/// <summary>
		/// The position of the marked value; -1 marks none.
		/// </summary>
		public int SelectedIndex { get; set; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.ListItem, null);
			view.FindViewById<TextView>(Resource.Id.ListItemTitle).Text = this[position].Description();
			view.FindViewById<View>(Resource.Id.selected_view).Visibility = position == SelectedIndex ? ViewStates.Visible : ViewStates.Gone;
			return view;
		}

		/// <summary>
		/// Marks the value at position and redraws the list's rows.
		/// </summary>
		public void UpdateSelectedItem(int position, ListView listView)
		{
			SelectedIndex = position;
			listView.InvalidateViews();
		}
	}
}
