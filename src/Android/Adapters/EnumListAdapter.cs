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
	public class EnumListAdapter<T> : BaseAdapter<T> where T : struct, Enum
	{
		private readonly Activity _context;
		private readonly List<T> _items;

		public EnumListAdapter(Activity context, List<T> items)
		{
			_context = context;
			_items = items;
			SelectedIndex = -1;
		}

		/// <summary>
		/// The position of the marked value; -1 marks none.
		/// </summary>
		public int SelectedIndex { get; set; }

		public override T this[int position]
		{
			get { return _items[position]; }
		}

		public override int Count
		{
			get { return _items.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.ListItem, null);
			view.FindViewById<TextView>(Resource.Id.ListItemTitle).Text = _items[position].Description();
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
