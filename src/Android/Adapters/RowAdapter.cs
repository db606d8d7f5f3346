using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;

namespace DORVIREN.MINDAMating.Android.Adapters
{
	/// <summary>
	/// A list's rows, read afresh on each call so that a list held by a view model shows its
	/// changes; each adapter draws its own rows.
	/// </summary>
	public abstract class RowAdapter<T> : BaseAdapter<T>
	{
		protected readonly Activity _context;
		private readonly Func<IList<T>> _rows;

		protected RowAdapter(Activity context, Func<IList<T>> rows)
		{
			_context = context;
			_rows = rows;
		}

		public override T this[int position]
		{
			get { return _rows()[position]; }
		}

		public override int Count
		{
			get { return _rows().Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}
	}
}
