using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDASuite.Core.Android.Services
{
	/// <summary>
	/// The MINDA account in the device's account store.
	/// </summary>
	public class CredentialsService : ICredentialsService
	{
		private readonly AccountManagerHelper _accountManagerHelper;

		public CredentialsService(AccountManagerHelper accountManagerHelper)
		{
			_accountManagerHelper = accountManagerHelper;
		}

		/// <summary>
		/// Null when there is no account.
		/// </summary>
		public string Username
		{
			get { return _accountManagerHelper.GetAccountName(); }
		}
	}
}
