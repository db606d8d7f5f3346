using Android.App;
using Android.Content;
using Android.OS;
using DORVIREN.MINDASuite.Core.Android.Services;
using DORVIREN.MINDASuite.Core.Android.Utilities;
using DORVIREN.MINDASuite.Core.Android.Utilities.Events;
using DORVIREN.MINDASuite.Core.Infrastructure;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDAMating.Android
{
	/// <summary>
	/// The base of the app's screens: fills their public properties from IoC, checks the account
	/// on resume, and keeps each screen in the saved activity stack while it is open, so that
	/// HomeActivity can open the same screens again after the process was killed.
	/// </summary>
	public class MatingBaseActivity : Activity
	{
		/// <summary>
		/// Cleared before base.OnCreate by screens shown before there is an account.
		/// </summary>
		protected bool _checkForValidAccount = true;

		/// <summary>
		/// Set before base.OnCreate by screens that need a valid token on resume.
		/// </summary>
		protected bool _forceAuthTokenCheck;

		public AccountManagerHelper AccountManagerHelper { get; set; }

		public new ConnectivityService ConnectivityService { get; set; }

		public MindaApplicationSettings MindaApplicationSettings { get; set; }

		public AuthTokenType TokenType { get; set; }

		protected MatingApplication MatingApplication
		{
			get { return (MatingApplication)Application; }
		}

		/// <summary>
		/// A screen opened again by HomeActivity's restore is already in the saved stack.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			IoC.BuildUp(this);
			base.OnCreate(bundle);
			if (!Intent.GetBooleanExtra("IsRestore", false))
			{
				AddToStack();
			}
		}

		/// <summary>
		/// Checks that the account is still there, and the token when _forceAuthTokenCheck is set;
		/// the outcome comes to AccountManagerHelper_SignInCompleted.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			if (_checkForValidAccount || _forceAuthTokenCheck)
			{
				AccountManagerHelper.SignInCompleted += AccountManagerHelper_SignInCompleted;
				AccountManagerHelper.GetAuthToken(this, TokenType, false, _forceAuthTokenCheck);
			}
		}

		/// <summary>
		/// Resumes without any account check.
		/// </summary>
		protected void OnResumeNoAccountManager()
		{
			base.OnResume();
		}

		/// <summary>
		/// A finishing screen leaves the saved stack here, before the screen under it resumes.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			AccountManagerHelper.SignInCompleted -= AccountManagerHelper_SignInCompleted;
			if (IsFinishing)
			{
				RemoveFromStack();
			}
		}

		/// <summary>
		/// With the account gone, goes home, where the user is signed out and asked to sign in.
		/// </summary>
		protected virtual void AccountManagerHelper_SignInCompleted(object sender, SignInCompletedEventArgs e)
		{
			if (_checkForValidAccount && e.NoAccount)
			{
				GoToHomeScreen();
			}
		}

		/// <summary>
		/// Saves this screen on top of the stack, with its intent's extras as strings.
		/// </summary>
		protected virtual void AddToStack()
		{
			var activityState = new ActivityState() { ClassFullName = GetType().FullName };
			if (Intent.Extras != null)
			{
				foreach (var key in Intent.Extras.KeySet())
				{
					activityState.Data[key] = Intent.Extras.Get(key).ToString();
				}
			}
			MatingApplication.State.Task.ActivityStack.Add(activityState);
			MatingApplication.State.Save();
		}

		/// <summary>
		/// Takes the topmost entry of this screen's class off the saved stack.
		/// </summary>
		protected virtual void RemoveFromStack()
		{
			var activityStack = MatingApplication.State.Task.ActivityStack;
			var index = activityStack.FindLastIndex(x => x.ClassFullName == GetType().FullName);
			if (index >= 0)
			{
				activityStack.RemoveAt(index);
				MatingApplication.State.Save();
			}
		}

		/// <summary>
		/// Ends the task: the saved state is cleared and the screens above home are closed.
		/// </summary>
		protected void GoToHomeScreen()
		{
			MatingApplication.State.Clear();
			var intent = new Intent(this, typeof(HomeActivity));
			intent.AddFlags(ActivityFlags.ClearTop);
			StartActivity(intent);
		}
	}
}
