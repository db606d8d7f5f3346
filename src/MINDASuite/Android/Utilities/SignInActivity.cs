using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DORVIREN.MINDASuite.Core.Android.Utilities.Events;
using DORVIREN.MINDASuite.Core.Exceptions;
using DORVIREN.MINDASuite.Core.Infrastructure;

namespace DORVIREN.MINDASuite.Core.Android.Utilities
{
	/// <summary>
	/// The sign-in screen of the MINDA account, drawn from the app's layout "SignIn" (EditText
	/// Username, EditText Password, Button SignInButton, TextView SignInError).
	/// </summary>
	[Activity(Label = "Sign In")]
	public class SignInActivity : Activity
	{
		public AccountManagerHelper AccountManagerHelper { get; set; }

		public AuthTokenType TokenType { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			IoC.BuildUp(this);
			base.OnCreate(bundle);
			SetContentView(Resources.GetIdentifier("SignIn", "layout", PackageName));
			FindViewById<Button>(GetId("SignInButton")).Click += SignInButton_Click;
		}

		private int GetId(string name)
		{
			return Resources.GetIdentifier(name, "id", PackageName);
		}

		/// <summary>
		/// Signs in off the UI thread. A right password adds the account and closes the screen; a
		/// wrong one, or a failed request, keeps it open with the error shown.
		/// </summary>
		private void SignInButton_Click(object sender, EventArgs e)
		{
			var username = FindViewById<EditText>(GetId("Username")).Text;
			var password = FindViewById<EditText>(GetId("Password")).Text;
			var errorText = FindViewById<TextView>(GetId("SignInError"));
			errorText.Visibility = ViewStates.Gone;

			ThreadPool.QueueUserWorkItem(state =>
			{
				string error = null;
				try
				{
					AccountManagerHelper.SignIn(username, password, TokenType);
				}
				catch (MindaAuthorizationException)
				{
					error = "The username or password is incorrect.";
				}
				catch (Exception)
				{
					error = "Unable to sign in. Please check your internet connection.";
				}

				RunOnUiThread(() =>
				{
					if (error == null)
					{
						AccountManagerHelper.OnSignInCompleted(new SignInCompletedEventArgs(false, false, false));
						Finish();
					}
					else
					{
						errorText.Text = error;
						errorText.Visibility = ViewStates.Visible;
					}
				});
			});
		}
	}
}
