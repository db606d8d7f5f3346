using System;

namespace DORVIREN.MINDASuite.Core.Domain
{
	public static class AppConstants
	{
		public static readonly string TAG = "MINDA";

		/// <summary>
		/// The web API's address, from the environment variable MINDA_API_URL.
		/// </summary>
		public static readonly string MINDA_API_URL = Environment.GetEnvironmentVariable("MINDA_API_URL") ?? "http://127.0.0.1:5080";

		/// <summary>
		/// The web site where users manage their herds: here the web API's address.
		/// </summary>
		public static readonly string MINDA_WEB_URL = MINDA_API_URL;
	}
}
