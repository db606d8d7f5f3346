using System;

namespace DORVIREN.MINDASuite.Core.Android.Utilities.Events
{
	/// <summary>
	/// The outcome of an account or token check by AccountManagerHelper.
	/// </summary>
	public class SignInCompletedEventArgs : EventArgs
	{
		public SignInCompletedEventArgs(bool badAuth, bool exception, bool noAccount)
		{
			BadAuth = badAuth;
			Exception = exception;
			NoAccount = noAccount;
		}

		/// <summary>
		/// The web API refused the stored sign-in.
		/// </summary>
		public bool BadAuth { get; private set; }

		/// <summary>
		/// The check failed for another reason, such as no connection.
		/// </summary>
		public bool Exception { get; private set; }

		/// <summary>
		/// There is no MINDA account on the device.
		/// </summary>
		public bool NoAccount { get; private set; }
	}
}
