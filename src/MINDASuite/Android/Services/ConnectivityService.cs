using Android.Content;
using Android.Net;

namespace DORVIREN.MINDASuite.Core.Android.Services
{
	/// <summary>
	/// Whether the device is online, from the connectivity manager.
	/// </summary>
	public class ConnectivityService
	{
		private readonly Context _context;

		public ConnectivityService(Context context)
		{
			_context = context;
		}

		public bool IsConnected
		{
			get
			{
				return ((ConnectivityManager)_context.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo.IsConnected;
			}
		}
	}
}
