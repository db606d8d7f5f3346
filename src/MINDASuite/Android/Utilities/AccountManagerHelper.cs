using System;
using System.Linq;
using System.Threading;
using Android.Accounts;
using Android.App;
using Android.Content;
using DORVIREN.MINDASuite.Core.Android.Utilities.Events;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.Services;
using DORVIREN.MINDASuite.Core.Utilities;

namespace DORVIREN.MINDASuite.Core.Android.Utilities
{
	/// <summary>
	/// The MINDA account in the device's account store, shared by the MINDA apps: signing in
	/// adds it, signing out removes it, and the token kept with it is checked and renewed
	/// through the authorization service.
	/// </summary>
	public class AccountManagerHelper
	{
		private const string ACCOUNT_TYPE = "nz.co.minda";

		private readonly string TAG = string.Format("{0} {1}", AppConstants.TAG, "AccountManagerHelper");
		private readonly Context _context;
		private readonly IMindaAuthorizationService _authorizationService;
		private readonly MindaApplicationSettings _settings;

		public AccountManagerHelper(Context context, IMindaAuthorizationService authorizationService, MindaApplicationSettings settings)
		{
			_context = context;
			_authorizationService = authorizationService;
			_settings = settings;
		}

		/// <summary>
		/// Raised on the UI thread when an account or token check ends, and when the sign-in
		/// screen signs in.
		/// </summary>
		public event EventHandler<SignInCompletedEventArgs> SignInCompleted;

		/// <summary>
		/// The app's first screen, started again (clearing the screens above it) once the account
		/// is deleted.
		/// </summary>
		public Type ResetActivity { get; set; }

		/// <summary>
		/// Null when there is no MINDA account on the device.
		/// </summary>
		public Account GetAccount()
		{
			return AccountManager.Get(_context).GetAccountsByType(ACCOUNT_TYPE).FirstOrDefault();
		}

		public string GetAccountName()
		{
			var account = GetAccount();
			return account == null ? null : account.Name;
		}

		/// <summary>
		/// With no account, starts the sign-in screen when showSignIn is set, else reports
		/// NoAccount. With an account, reports at once, or when checkToken is set, after getting a
		/// valid token (renewed when expired) and storing it with the account.
		/// </summary>
		public void GetAuthToken(Activity activity, AuthTokenType tokenType, bool showSignIn, bool checkToken)
		{
			var account = GetAccount();
			if (account == null)
			{
				if (showSignIn)
				{
					activity.StartActivity(typeof(SignInActivity));
				}
				else
				{
					OnSignInCompleted(new SignInCompletedEventArgs(false, false, true));
				}
				return;
			}

			if (!checkToken)
			{
				OnSignInCompleted(new SignInCompletedEventArgs(false, false, false));
				return;
			}

			ThreadPool.QueueUserWorkItem(state =>
			{
				var args = new SignInCompletedEventArgs(false, false, false);
				try
				{
					AccountManager.Get(_context).SetAuthToken(account, tokenType.Name, _authorizationService.GetAccessToken());
				}
				catch (MindaAuthorizationException e)
				{
					LogHelper.Error(TAG, "Token refused: {0}", e.Message);
					args = new SignInCompletedEventArgs(true, false, false);
				}
				catch (Exception e)
				{
					LogHelper.Error(TAG, "Token check failed: {0}", e.Message);
					args = new SignInCompletedEventArgs(false, true, false);
				}
				activity.RunOnUiThread(() => OnSignInCompleted(args));
			});
		}

		/// <summary>
		/// Removes the account, then starts ResetActivity again.
		/// </summary>
		public void DeleteAccount(Activity activity, AuthTokenType tokenType)
		{
			var account = GetAccount();
			if (account != null)
			{
				AccountManager.Get(_context).RemoveAccountExplicitly(account);
			}

			var intent = new Intent(activity, ResetActivity);
			intent.AddFlags(ActivityFlags.ClearTop);
			activity.StartActivity(intent);
		}

		/// <summary>
		/// Signs in to the web API (the user goes into the settings) and adds the account under the
		/// user's name, with its token. Throws MindaAuthorizationException on a wrong password.
		/// </summary>
		internal void SignIn(string username, string password, AuthTokenType tokenType)
		{
			_authorizationService.SignIn(username, password);
			var accountManager = AccountManager.Get(_context);
			var account = new Account(_settings.Username, ACCOUNT_TYPE);
			accountManager.AddAccountExplicitly(account, null, null);
			accountManager.SetAuthToken(account, tokenType.Name, _authorizationService.GetAccessToken());
		}

		internal void OnSignInCompleted(SignInCompletedEventArgs e)
		{
			var handler = SignInCompleted;
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
