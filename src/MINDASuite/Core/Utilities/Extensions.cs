using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DORVIREN.MINDASuite.Core.Utilities
{
	public static class Extensions
	{
		/// <summary>
		/// Splits the sequence into consecutive batches of at most size items.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source, int size)
		{
			return source.Chunk(size);
		}

		/// <summary>
		/// The date as shown throughout the apps, e.g. "14 Dec 2026".
		/// </summary>
		public static string GetDateTheWayEliLikesIt(this DateTime date)
		{
			return date.ToString("d MMM yyyy", CultureInfo.InvariantCulture);
		}
	}
}
