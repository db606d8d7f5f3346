/*
 * Shows the terms and conditions page and records the user's acceptance. OnCreate loads an HTML
 * asset into a text view with clickable links and wires the accept button. Accepting sets a
 * persistent settings flag, returns Result.Ok to the caller and closes the screen.
 */
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using DORVIREN.MINDASuite.Core.Domain;
using DORVIREN.MINDASuite.Core.Utilities;
using DORVIREN.MINDAMating.Core.Domain;

namespace DORVIREN.MINDAMating.Android
{
	[Activity( Label = "Terms & Conditions", ConfigurationChanges = ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait )]			
	public class TermsAndConditionsActivity : MatingBaseActivity
	{
		private readonly string TAG = string.Format( "{0} {1} {2}", AppConstants.TAG, MatingAppConstants.TAG, "TermsAndConditionsActivity" );
		
		protected override void OnCreate( Bundle bundle )
		{
			LogHelper.Info( TAG, "Created" );
			
			// Set before base.OnCreate runs, so the value is already in place when the base
			// class's creation logic executes.
			_checkForValidAccount = false;
			LogHelper.Verbose( TAG, "Check for valid account {0}", _checkForValidAccount );
			
			base.OnCreate( bundle );
			
			SetContentView( Resource.Layout.TermsAndConditions );
			
			var confirmButton = FindViewById<Button>( Resource.Id.AcceptButton );
			confirmButton.Click += AcceptButton_Click;
			
			// The using block disposes the reader, and with it the asset stream, once the whole
			// HTML file has been read.
			using( StreamReader sr = new StreamReader( Assets.Open( "TermsAndConditions.html" ) ) )
			{
				var termsText = FindViewById<TextView>( Resource.Id.TermsAndConditionsText );
				termsText.SetText( Html.FromHtml( sr.ReadToEnd() ), TextView.BufferType.Normal );
				// Without LinkMovementMethod, links in the rendered HTML would display but could
				// not be tapped.
				termsText.MovementMethod = LinkMovementMethod.Instance;
			}
			
		}
		
		protected override void OnResume ()
		{
			base.OnResumeNoAccountManager ();
		}
	
		#region Event Handlers  
			
		private void AcceptButton_Click ( object sender, System.EventArgs e )
		{
			// Stored in settings, so acceptance persists beyond this activity.
			MindaApplicationSettings.AcceptedTermsAndConditions = true;
			
			SetResult( Result.Ok );			
			Finish();
		}
		
		#endregion Event Handlers
		
		#region BaseActivity
			
		/// <summary>
		/// Both stack overrides are left empty, so this screen adds nothing to and removes nothing
		/// from the base class's stack.
		/// </summary>
		protected override void AddToStack ()
		{
		}
		
		protected override void RemoveFromStack()
		{
		}
		
		#endregion --
		
	}
}
